/*
 * Exposes EigeneInternetSeiten, MitgliedschaftSozialeNetze, their remark texts, their
 * NachbearbeitungErforderlich flags and DocumentId as pass-through properties. These read and
 * write the InternetSozialeNetzeModel under its Lock, then notify and set IsChanged. The view
 * model listens to its own PropertyChanged: setting a question to false while a remark is present
 * asks the user before clearing the remark and flag. Any change to a question or its remark calls
 * back the parent IErgaenzendeAngabenCollector, which reads AutomatischeErgaenzendeAngaben, one
 * numbered item per question answered true. Validation of the seven model properties goes through
 * Validator.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Else.Base.MessageBoxHandler;
using Else.Base.Utils;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.Base.Model;
using Else.Base.Validation;

namespace Else.ViewModel.ViewModels
{
    public partial class InternetSozialeNetzeViewModel : IErgaenzendeAngabenProvider
    {
        // default Constructor
        public InternetSozialeNetzeViewModel()
			: base()
        {
            InitializeViewModel();
            // Each question and each NachbearbeitungErforderlich flag is registered with
            // AddPropertyDependency against its own remark property.
            AddPropertyDependency( () => EigeneInternetSeiten, () => BemerkungenEigeneInternetSeiten );
            AddPropertyDependency( () => MitgliedschaftSozialeNetze, () => BemerkungenMitgliedschaftSozialeNetze );
            AddPropertyDependency( () => BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich, () => BemerkungenEigeneInternetSeiten );
            AddPropertyDependency( () => BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich, () => BemerkungenMitgliedschaftSozialeNetze );
            // Because the view model subscribes to its own event, setters called inside
            // Self_PropertyChanged re-enter it, and the handler relies on that to notify the
            // collector after a revert or a cleared remark.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// PropertyChanged fires after the new value is stored, so while the dialog is awaited the
        /// question already reads false. The code after await continues only once the user has
        /// answered.
        /// </summary>
        private async void Self_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // GetValueOrDefault(true) treats null as true, so only an explicit false starts the
            // clean-up: null and true skip it, false proceeds.
            if ( e.PropertyName.Equals( CSUtils.PN( () => EigeneInternetSeiten ) ) )
                if ( !EigeneInternetSeiten.GetValueOrDefault( true ) )
                {
                    // An empty or null remark needs no confirmation, but the flag is still reset
                    // below.
                    if ( !string.IsNullOrEmpty( BemerkungenEigeneInternetSeiten ) )
                    {
                        // Trace for No: the question is set back to true, which re-enters this
                        // handler with true, skips the clean-up and notifies the collector there.
                        // The return then skips this outer call's notification.
                        if ( await IoC.Get<IMessageBoxHandler>().AskYesNo( null, Resources.const_Bemerkung_Eigene_Internet_Seiten_entfernen )
                            == MBResult.No )
                        {
                            EigeneInternetSeiten = true;
                            return;
                        }
                        // When the remark held text, clearing it raises PropertyChanged for the
                        // remark, and that nested call notifies the collector through the second
                        // branch.
                        BemerkungenEigeneInternetSeiten = "";
                    }
                    // Every false answer that is not reverted ends with this flag false, whether
                    // or not a remark existed.
                    BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich = false;
                }
            if ( e.PropertyName.Equals(  CSUtils.PN( () => EigeneInternetSeiten ) ) 
                || e.PropertyName.Equals(  CSUtils.PN( () => BemerkungenEigeneInternetSeiten ) ) )
            {
                // The question and its remark both feed AutomatischeErgaenzendeAngaben. A change
                // to either therefore calls AutomatischeErgaenzendeAngabenChanged on the
                // IErgaenzendeAngabenCollector reached through ViewModelUtils.ApplyToParent.
                ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>( this, ( eac, userData ) =>
                {
                    eac.AutomatischeErgaenzendeAngabenChanged();
                    return true;
                } );
            }
            // Same clean-up for MitgliedschaftSozialeNetze, with its own remark, flag and
            // confirmation text.
            if ( e.PropertyName.Equals( CSUtils.PN( () => MitgliedschaftSozialeNetze ) ) )
                if ( !MitgliedschaftSozialeNetze.GetValueOrDefault( true ) )
                {
                    if ( !string.IsNullOrEmpty( BemerkungenMitgliedschaftSozialeNetze ) )
                    {
                        if ( await IoC.Get<IMessageBoxHandler>().AskYesNo( null, Resources.const_Bemerkung_Mitgliedschaft_Soziale_Netze_entfernen )
                            == MBResult.No )
                        {
                            MitgliedschaftSozialeNetze = true;
                            return;
                        }
                        BemerkungenMitgliedschaftSozialeNetze = "";
                    }
                    BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich = false;
                }
            if ( e.PropertyName.Equals(  CSUtils.PN( () => MitgliedschaftSozialeNetze ) ) 
                || e.PropertyName.Equals(  CSUtils.PN( () => BemerkungenMitgliedschaftSozialeNetze ) ) )
            {
                ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>( this, ( eac, userData ) =>
                {
                    eac.AutomatischeErgaenzendeAngabenChanged();
                    return true;
                } );
            }
        }

        // Components
        private ErgaenzendeAngabenViewItem eaBemerkungen1 = new ErgaenzendeAngabenViewItem();
        /// <summary>
        /// Both items are reused on every enumeration, so each read overwrites and yields the same
        /// two objects. An item a caller keeps changes on the next enumeration.
        /// </summary>
        private ErgaenzendeAngabenViewItem eaBemerkungen2 = new ErgaenzendeAngabenViewItem();
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                // GetValueOrDefault() treats null as false, so only a true answer yields an item.
                // With DocumentId "7" and both answers true, the items are numbered "7.1" and
                // "7.2"; with only MitgliedschaftSozialeNetze true, just "7.2" is yielded, keeping
                // its number.
                if ( EigeneInternetSeiten.GetValueOrDefault() )
                {
                    eaBemerkungen1.Generiert = true;
                    // A null DocumentId interpolates as empty text, giving ".1".
                    eaBemerkungen1.Nummer = $"{DocumentId}.1";
                    eaBemerkungen1.Bemerkung = BemerkungenEigeneInternetSeiten;
                    yield return eaBemerkungen1;
                }
                if ( MitgliedschaftSozialeNetze.GetValueOrDefault() )
                {
                    eaBemerkungen2.Generiert = true;
                    eaBemerkungen2.Nummer = $"{DocumentId}.2";
                    eaBemerkungen2.Bemerkung = BemerkungenMitgliedschaftSozialeNetze;
                    yield return eaBemerkungen2;
                }
            }
        }

		/// <summary>
		/// Exact, case-sensitive match against the seven bound model properties. Null, empty or any
		/// other name, for example "documentId" or "Model", yields false.
		/// </summary>
		public static bool IsModelProperty( string propertyName )
		{
			if ( !string.IsNullOrEmpty( propertyName ) )
			{
				switch ( propertyName )
				{
					case nameof( EigeneInternetSeiten ):
						return true;
					case nameof( BemerkungenEigeneInternetSeiten ):
						return true;
					case nameof( BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich ):
						return true;
					case nameof( MitgliedschaftSozialeNetze ):
						return true;
					case nameof( BemerkungenMitgliedschaftSozialeNetze ):
						return true;
					case nameof( BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich ):
						return true;
					case nameof( DocumentId ):
						return true;
				}
			}
			return false;
		}

		private void InitializeViewModel()
		{
		}

		private void LoadModelData()
		{
			_ = Model;
		}

		/// <summary>
		/// The model-backed properties share one pattern. The getter reads under Model.Lock and
		/// returns null or false when no model is set. The setter does nothing without a model or
		/// for an equal value, so there is no notification and no IsChanged; otherwise it writes
		/// under the lock, notifies, then sets IsChanged.
		/// </summary>
		public bool? EigeneInternetSeiten
		{
			get
			{
				bool? result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.EigeneInternetSeiten;
				}
				else return default;

				return result;
			}
								
			set
			{
				// Equals on the boxed nullable values treats null and null as equal, so setting
				// null over null does nothing, while null over false notifies.
				if ( Model != null && !Equals( Model.EigeneInternetSeiten, value ) )
				{
					lock ( Model.Lock ) Model.EigeneInternetSeiten = value;
					NotifyOfPropertyChange( nameof( EigeneInternetSeiten ) );
					IsChanged = true;
				}
			}
		}

		public string BemerkungenEigeneInternetSeiten
		{
			get
			{
				string result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.BemerkungenEigeneInternetSeiten;
				}
				else return null;

				return result;
			}
								
			set
			{
				// string.Equals is ordinal and tells null from "", so replacing a null remark with
				// an empty one still notifies and marks the view model changed.
				if ( Model != null && !string.Equals( Model.BemerkungenEigeneInternetSeiten, value ) )
				{
					lock ( Model.Lock ) Model.BemerkungenEigeneInternetSeiten = value;
					NotifyOfPropertyChange( nameof( BemerkungenEigeneInternetSeiten ) );
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Non-nullable, so without a model it reads false.
		/// </summary>
		public bool BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich
		{
			get
			{
				bool result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich;
				}
				else return default;

				return result;
			}
								
			set
			{
				if ( Model != null && !Equals( Model.BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich, value ) )
				{
					lock ( Model.Lock ) Model.BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich = value;
					NotifyOfPropertyChange( nameof( BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich ) );
					IsChanged = true;
				}
			}
		}

		public bool? MitgliedschaftSozialeNetze
		{
			get
			{
				bool? result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.MitgliedschaftSozialeNetze;
				}
				else return default;

				return result;
			}
								
			set
			{
				if ( Model != null && !Equals( Model.MitgliedschaftSozialeNetze, value ) )
				{
					lock ( Model.Lock ) Model.MitgliedschaftSozialeNetze = value;
					NotifyOfPropertyChange( nameof( MitgliedschaftSozialeNetze ) );
					IsChanged = true;
				}
			}
		}

		public string BemerkungenMitgliedschaftSozialeNetze
		{
			get
			{
				string result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.BemerkungenMitgliedschaftSozialeNetze;
				}
				else return null;

				return result;
			}
								
			set
			{
				if ( Model != null && !string.Equals( Model.BemerkungenMitgliedschaftSozialeNetze, value ) )
				{
					lock ( Model.Lock ) Model.BemerkungenMitgliedschaftSozialeNetze = value;
					NotifyOfPropertyChange( nameof( BemerkungenMitgliedschaftSozialeNetze ) );
					IsChanged = true;
				}
			}
		}

		public bool BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich
		{
			get
			{
				bool result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich;
				}
				else return default;

				return result;
			}
								
			set
			{
				if ( Model != null && !Equals( Model.BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich, value ) )
				{
					lock ( Model.Lock ) Model.BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich = value;
					NotifyOfPropertyChange( nameof( BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich ) );
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// DocumentId prefixes the Nummer of the generated items, but changing it does not trigger
		/// the collector call in Self_PropertyChanged.
		/// </summary>
		public string DocumentId
		{
			get
			{
				string result;
				if ( Model != null )
				{
					lock ( Model.Lock ) result = Model.DocumentId;
				}
				else return null;

				return result;
			}
								
			set
			{
				if ( Model != null && !string.Equals( Model.DocumentId, value ) )
				{
					lock ( Model.Lock ) Model.DocumentId = value;
					NotifyOfPropertyChange( nameof( DocumentId ) );
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Covers the same seven names as IsModelProperty, each validated against the model by
		/// Validator.ValidateProperty. Any other name, or a missing model, returns null.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty( string propertyName )
        {
            ValidationResult vr = null;
            if ( Model != null )
            {
                switch ( propertyName )
                {
                    case nameof( EigeneInternetSeiten ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( BemerkungenEigeneInternetSeiten ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( MitgliedschaftSozialeNetze ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( BemerkungenMitgliedschaftSozialeNetze ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                    case nameof( DocumentId ):
                        vr = Validator.ValidateProperty<InternetSozialeNetzeModel>( Model, propertyName );
                        break;
                }
            }
            return vr;
		}

		protected override ValidationResult OnValidateModel()
		{
			// Validates the whole InternetSozialeNetzeModel rather than a single property.
			return Validator.ValidateObject<InternetSozialeNetzeModel>( Model );
		}
	}
}
