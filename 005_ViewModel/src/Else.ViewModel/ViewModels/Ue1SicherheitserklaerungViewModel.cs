/*
 * Root view model for the Ue1 declaration. It owns sixteen child section view models, resolved
 * from the IoC container at construction, and whenever Model is set it hands each child its
 * matching sub-model. It then fills DocumentText with placeholder texts and works out which
 * sections ask for a personal conversation, writing that summary into the PersoenlichesGespraech
 * child. Five children are watched for changes to their conversation flags, so the summary is
 * recomputed while the user edits. It also walks its child tree to gather
 * AutomatischeErgaenzendeAngaben, and routes property and whole-object validation to Validator
 * against the current Model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Caliburn.Micro;
using System.Collections;
using Else.Model.Interfaces;
using Else.Model.WohnsitzRechner;
using Else.Model.Types;
using Else.Model;

namespace Else.ViewModel.ViewModels
{
	public class Ue1SicherheitserklaerungViewModel : ValidatableScreen, IUe1Sicherheitserklaerung
	{
		/// <summary>
		/// Backing field for Model. Only the Model setter writes it, and all wiring of the children
		/// to sub-models hangs off that setter.
		/// </summary>
		Ue1SicherheitserklaerungModel model;

		/// <summary>
		/// InitializeViewModel must run first because the subscriptions below dereference the child
		/// fields it fills; otherwise each += would hit a null field.
		/// </summary>
		public Ue1SicherheitserklaerungViewModel()
		{
			InitializeViewModel();
			// Each of these five subscriptions leads to BestimmeGespraechsWunsch when the child's
			// conversation flag changes. They attach to the instances created just above.
			_FinanzielleSituation.PropertyChanged += _FinanzielleSituation_PropertyChanged;
			_KontakteNachrichtendienste.PropertyChanged += _KontakteNachrichtendienste_PropertyChanged;
			_BeziehungenKriminelleVereinigungen.PropertyChanged += _BeziehungenKriminelleVereinigungen_PropertyChanged;
			_BeziehungenVerfassungsfeindlicheOrganisationen.PropertyChanged += _BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged;
			_Sonstiges.PropertyChanged += _Sonstiges_PropertyChanged;
		}

		/// <summary>
		/// Runs last in the Model setter, after every child has received its sub-model, so
		/// BestimmeGespraechsWunsch reads flags of the new data. A null Model skips both steps,
		/// leaving DocumentText and the conversation summary as they were.
		/// </summary>
		protected override void OnModelLoaded()
		{
			base.OnModelLoaded();
			if (Model != null)
			{
				ProvideDocumentTexts();
				BestimmeGespraechsWunsch();
			}
		}

		/// <summary>
		/// Fills DocumentText with key/text pairs. Fixed keys get resource texts, GespraechMAD
		/// depends on IsMAD, and the residence and training texts come from the parameter provider
		/// when one is registered, with resource defaults otherwise.
		/// </summary>
		private void ProvideDocumentTexts()
		{
			// The three keys containing "_OR_" all receive the same const_Sie text, while the next
			// three keys receive their own resource texts.
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_k_Ihr_Ehegatte_slash", Resources.const_Sie);
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_k_Ihren_Ehegatten_slash", Resources.const_Sie);
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_oder_Ihren_Ehegatten_slash", Resources.const_Sie);
			DocumentText.Add("PersonenKreis_Sie_k_Ihr_Ehegatte_slash", Resources.const_Sie_k_Ihr_Ehegatte_slash);
			DocumentText.Add("PersonenKreis_Sie_k_Ihren_Ehegatten_slash", Resources.const_Sie_k_Ihren_Ehegatten_slash);
			DocumentText.Add("PersonenKreis_Sie_oder_Ihr_Ehegatte_slash", Resources.const_Sie_oder_Ihr_Ehegatte_slash);
			DocumentText.Add("GespraechRefId", "13");
			// string.Format puts the localized const_und text in place of {0}, between the last
			// two references of the list.
			DocumentText.Add("GespraechSiBeRefId", string.Format("5.1, 5.2 {0} 11.1", Resources.const_und));
			// IsMAD reads VorgangsInformationen.InspectionPerson at the moment this runs, so the
			// chosen GespraechMAD text follows the declaration's person kind at load time.
			if (IsMAD)
			{
				DocumentText.Add("GespraechMAD", Resources.const_MAD_Amt_InSichh);
			}
			else
			{
				DocumentText.Add("GespraechMAD", Resources.const_einem_MAD_Angehoerigen);
			}
			DocumentText.Add("GespraechMADRefId", string.Format("5.1, 5.2, 6, 8, 9 {0} 11.1", Resources.const_und));

            string WohnsitzDeutschlandSeit = null;
            string WohnsitzAuslandSeit = null;
            string AusbildungsZeitraum = null;
            // Resolved on every call. If no IElseParameterProvider is registered, the three locals
            // stay null and every text below falls back to its resource default.
            var parProvider = Else.Base.Utils.IoC.Get<IElseParameterProvider>();
            if(parProvider != null)
            {
                // The explicit (string) cast throws InvalidCastException if the provider returns a
                // value of another type. A null value passes through and triggers the fallback
                // below.
                WohnsitzDeutschlandSeit = (string)parProvider.GetParameterValue(WohnsitzBereich.Deutschland,     ElseParameterId.WohnsitzErfassungsText, true);
                WohnsitzAuslandSeit =(string)parProvider.GetParameterValue(     WohnsitzBereich.Ausland,        ElseParameterId.WohnsitzErfassungsText, true);
                                         parProvider.GetParameterValue( WohnsitzBereich.SMBS,ElseParameterId.WohnsitzErfassungsText, true);
                AusbildungsZeitraum =(string)parProvider.GetParameterValue(     ElseParameterId.AusbildungErfassungsText,                      true);
            }
			// ?? picks the resource default only when the provider gave null for this entry; each
			// of the three texts falls back independently of the others.
			var wohnsitzDeutschlandSeit = WohnsitzDeutschlandSeit ?? Resources.const_laenger_2_Monate_letzten_5_Jahre;
			DocumentText.Add("WohnsitzDeutschlandSeit", wohnsitzDeutschlandSeit);
			var wohnsitzAuslandSeit = WohnsitzAuslandSeit ?? Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate;
			DocumentText.Add("WohnsitzAuslandSeit", wohnsitzAuslandSeit);
			var ausbildungsZeitraum = AusbildungsZeitraum ?? Resources.const_sofern_der_Zeitraum_mehr_als_drei_Monate_umfasst;
			DocumentText.Add("AusbildungsZeitraum", ausbildungsZeitraum);
		}

		/// <summary>
		/// True only when VorgangsInformationen exists and its InspectionPerson is
		/// VoluntaryMilitaryService. A missing VorgangsInformationen gives false, so
		/// IstNichtDienstleistender is then true.
		/// </summary>
		public bool IstDienstleistender
		{
			get
			{
				var inspVorgangsinformationen = DocumentModel.GetDocumentProperty(Model, m => m.VorgangsInformationen);
				return (inspVorgangsinformationen != null && inspVorgangsinformationen.InspectionPerson == DeclarationPersonKind.VoluntaryMilitaryService);
			}
		}

		public bool IstNichtDienstleistender
		{
			get
			{
				return !IstDienstleistender;
			}
		}

		/// <summary>
		/// Reacts only to the two flags that BestimmeGespraechsWunsch reads from this child. A
		/// sender that does not implement IFinanzielleSituation is ignored, and so is a change to
		/// any other property.
		/// </summary>
		private void _FinanzielleSituation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var fs = sender as IFinanzielleSituation;
			if (fs != null)
			{
				// The incoming PropertyName is compared with the name that CSUtils.PN gets from
				// each lambda, so only these two properties lead to a recomputation.
				if (e.PropertyName.Equals(CSUtils.PN(() => fs.Gespraech))
					|| e.PropertyName.Equals(CSUtils.PN(() => fs.ZwangsvollstreckungenGespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Same pattern as the financial handler, but this child and the three below each have only
		/// Gespraech watched, matching the single flag BestimmeGespraechsWunsch reads from them.
		/// </summary>
		private void _KontakteNachrichtendienste_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var kn = sender as IKontakteNachrichtendienste;
			if (kn != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => kn.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		private void _BeziehungenKriminelleVereinigungen_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var bkv = sender as IBeziehungenKriminelleVereinigungen;
			if (bkv != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => bkv.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		private void _BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var bvo = sender as IBeziehungenVerfassungsfeindlicheOrganisationen;
			if (bvo != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => bvo.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		private void _Sonstiges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var s = sender as ISonstiges;
			if (s != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => s.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Rebuilds the conversation summary from scratch on each call. It collects the navigator
		/// id of every section whose flag is true, plus a comma-separated reference string, and
		/// hands both to PersoenlichesGespraech. Example: FinanzielleSituation.DocumentId "5" with
		/// both flags true and Sonstiges.DocumentId "11" with its flag true gives "5.1, 5.2, 11.1"
		/// and the set {FinanzSituation, Sonstiges}.
		/// </summary>
		private void BestimmeGespraechsWunsch()
		{
			HashSet<NavigatorItemId> gewunschteUnterpunkte = new HashSet<NavigatorItemId>();
			StringBuilder unterpunktBuilder = new StringBuilder();

			// Comparing with true means only a flag that is set adds an entry; any other value is
			// treated like an unset flag.
			if (_FinanzielleSituation.Gespraech == true)
			{
				gewunschteUnterpunkte.Add(NavigatorItemId.FinanzSituation);
				unterpunktBuilder.AppendFormat("{0}.1", _FinanzielleSituation.DocumentId);
			}
			// Both financial flags map to the same NavigatorItemId.FinanzSituation. The HashSet
			// keeps that id once, while the text gets both the ".1" and the ".2" entry.
			if (_FinanzielleSituation.ZwangsvollstreckungenGespraech == true)
			{
				// The separator is added only when text precedes it, so the string never starts
				// with ", " and stays empty when no flag is set.
				if (unterpunktBuilder.Length > 0) unterpunktBuilder.Append(", ");
				gewunschteUnterpunkte.Add(NavigatorItemId.FinanzSituation);
				unterpunktBuilder.AppendFormat("{0}.2", _FinanzielleSituation.DocumentId);
			}
			if (_KontakteNachrichtendienste.Gespraech == true)
			{
				if (unterpunktBuilder.Length > 0) unterpunktBuilder.Append(", ");
				gewunschteUnterpunkte.Add(NavigatorItemId.KontakteNachrichtendienste);
				// These three sections append their bare DocumentId without a sub-number, unlike
				// the financial (".1"/".2") and Sonstiges (".1") entries.
				unterpunktBuilder.AppendFormat("{0}", _KontakteNachrichtendienste.DocumentId);
			}
			if (_BeziehungenKriminelleVereinigungen.Gespraech == true)
			{
				if (unterpunktBuilder.Length > 0) unterpunktBuilder.Append(", ");
				gewunschteUnterpunkte.Add(NavigatorItemId.BeziehungenKriminelleVereinigungen);
				unterpunktBuilder.AppendFormat("{0}", _BeziehungenKriminelleVereinigungen.DocumentId);
			}
			if (_BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech == true)
			{
				if (unterpunktBuilder.Length > 0) unterpunktBuilder.Append(", ");
				gewunschteUnterpunkte.Add(NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen);
				unterpunktBuilder.AppendFormat("{0}", _BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId);
			}
			if (_Sonstiges.Gespraech == true)
			{
				if (unterpunktBuilder.Length > 0) unterpunktBuilder.Append(", ");
				gewunschteUnterpunkte.Add(NavigatorItemId.Sonstiges);
				unterpunktBuilder.AppendFormat("{0}.1", _Sonstiges.DocumentId);
			}
			// Both properties are overwritten on every call, so clearing all flags leaves an empty
			// string and an empty set, not the previous values.
			_PersoenlichesGespraech.GespraechInUnterpunktGewunscht = unterpunktBuilder.ToString();
			_PersoenlichesGespraech.GespraechswunschQuellen = gewunschteUnterpunkte;

		}

		/// <summary>
		/// Lazy iterator: each enumeration rebuilds the provider list through EAProvider and yields
		/// every provider's entries in tree order. The result therefore reflects the children as
		/// they are when enumerated, not when the sequence was obtained.
		/// </summary>
		public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			get
			{
				foreach (IErgaenzendeAngabenProvider provider in EAProvider)
				{
					foreach (var eaitem in provider.AutomatischeErgaenzendeAngaben)
					{
						yield return eaitem;
					}
				}
			}
		}

		/// <summary>
		/// Hands the lazy sequence itself, not a snapshot, to the ErgaenzendeAngaben child. It then
		/// revalidates the ErgAngaben navigator entry so its status follows the new entries.
		/// </summary>
		public void AutomatischeErgaenzendeAngabenChanged()
		{
			_ErgaenzendeAngaben.AutomatischeErgaenzendeAngaben = AutomatischeErgaenzendeAngaben;
			DocumentModel.ValidateNavigator(Model, NavigatorItemId.ErgAngaben);
		}

		/// <summary>
		/// A new list is built on every get and nothing is cached, so providers added or removed in
		/// the tree are picked up the next time it is read.
		/// </summary>
		private List<IErgaenzendeAngabenProvider> EAProvider
		{
			get
			{
				List<IErgaenzendeAngabenProvider> list = new List<IErgaenzendeAngabenProvider>();
				GetEAProvider(this, list);
				return list;
			}
		}

		/// <summary>
		/// Depth-first, parent before children. This container is added if it implements
		/// IErgaenzendeAngabenProvider, then each child from SubViewModels is searched the same
		/// way. Example: if FinanzielleSituation and Sonstiges both implement it,
		/// FinanzielleSituation comes first because SubViewModels yields it earlier.
		/// </summary>
		private void GetEAProvider(IModelContainer mc, List<IErgaenzendeAngabenProvider> list)
		{
			if (mc is IErgaenzendeAngabenProvider)
			{
				list.Add((IErgaenzendeAngabenProvider)mc);
			}
			foreach (IModelContainer child in mc.SubViewModels)
			{
				GetEAProvider(child, list);
			}
		}

		/// <summary>
		/// Same lookup as IstDienstleistender but tests for MADEmployee. It is false when
		/// VorgangsInformationen is missing.
		/// </summary>
		public bool IsMAD
		{
			get
			{
				var inspVorgangsinformationen = DocumentModel.GetDocumentProperty(Model, m => m.VorgangsInformationen);
				return (inspVorgangsinformationen != null && inspVorgangsinformationen.InspectionPerson == DeclarationPersonKind.MADEmployee);
			}
		}

		/// <summary>
		/// Static name check: true for the eighteen names below, which are the same names
		/// OnValidateModelProperty handles. Null, empty or any other string gives false, including
		/// a name that differs only in letter case.
		/// </summary>
		public static bool IsModelProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "PersonKind":
					case "Personalien":
					case "WohnsitzeDeutschland":
					case "WohnsitzeAusland":
					case "LebensPartnerPersonalien":
					case "WeiterePersonalien":
					case "InternetPraesenz":
					case "FinanzielleSituation":
					case "KontakteNachrichtendienste":
					case "BeziehungenInStaaten":
					case "BeziehungenKriminelleVereinigungen":
					case "BeziehungenVerfassungsfeindlicheOrganisationen":
					case "AnhaengigeVerfahren":
					case "Sonstiges":
					case "ErgaenzendeAngaben":
					case "PersoenlichesGespraech":
					case "Erreichbarkeiten":
					case "DocumentId": return true;

					default: break;
				}
			}
			return false;
		}

		public Ue1SicherheitserklaerungModel Model
		{
			get { return model; }

			// Reference inequality guard: assigning the same instance again does nothing.
			// Otherwise the order matters: notify and mark as changed, push each sub-model (or
			// null when Model is null) into its child, then OnModelLoaded, which reads child state
			// and must see the new sub-models.
			set
			{
				if (model != value)
				{
					model = value;

					NotifyOfPropertyChange("Model");
					IsChanged = true;

					LoadModelData();
					// Children are assigned in the same order SubViewModels yields them, and each
					// receives null when Model is cleared.
					Personalien.Model = Model != null ? Model.Personalien : null;
					WohnsitzeDeutschland.Model = Model != null ? Model.WohnsitzeDeutschland : null;
					WohnsitzeAusland.Model = Model != null ? Model.WohnsitzeAusland : null;
					LebensPartnerPersonalien.Model = Model != null ? Model.LebensPartnerPersonalien : null;
					WeiterePersonalien.Model = Model != null ? Model.WeiterePersonalien : null;
					InternetPraesenz.Model = Model != null ? Model.InternetPraesenz : null;
					FinanzielleSituation.Model = Model != null ? Model.FinanzielleSituation : null;
					KontakteNachrichtendienste.Model = Model != null ? Model.KontakteNachrichtendienste : null;
					BeziehungenInStaaten.Model = Model != null ? Model.BeziehungenInStaaten : null;
					BeziehungenKriminelleVereinigungen.Model = Model != null ? Model.BeziehungenKriminelleVereinigungen : null;
					BeziehungenVerfassungsfeindlicheOrganisationen.Model = Model != null ? Model.BeziehungenVerfassungsfeindlicheOrganisationen : null;
					AnhaengigeVerfahren.Model = Model != null ? Model.AnhaengigeVerfahren : null;
					Sonstiges.Model = Model != null ? Model.Sonstiges : null;
					ErgaenzendeAngaben.Model = Model != null ? Model.ErgaenzendeAngaben : null;
					PersoenlichesGespraech.Model = Model != null ? Model.PersoenlichesGespraech : null;
					Erreichbarkeiten.Model = Model != null ? Model.Erreichbarkeiten : null;

					// If a child raises a Gespraech change while it receives its model,
					// BestimmeGespraechsWunsch runs while later children still hold old data. This
					// final call recomputes with all sub-models in place.
					OnModelLoaded();
				}
			}

		}

		/// <summary>
		/// Explicit implementation for IModelContainer callers. The cast throws
		/// InvalidCastException for any IModel that is not an Ue1SicherheitserklaerungModel, while
		/// null passes through and clears the model.
		/// </summary>
		IModel IModelContainer.Model
		{
			get { return Model; }
			set { Model = (Ue1SicherheitserklaerungModel)value; }
		}

		#region IModelContainer

		public IModelContainer ParentViewModel { get; set; }

		/// <summary>
		/// Yields only the non-null children, in a fixed order. GetEAProvider, and through it
		/// AutomatischeErgaenzendeAngaben, follows this order.
		/// </summary>
		public IEnumerable<IModelContainer> SubViewModels
		{
			get
			{
				if (Personalien != null) yield return Personalien;
				if (WohnsitzeDeutschland != null) yield return WohnsitzeDeutschland;
				if (WohnsitzeAusland != null) yield return WohnsitzeAusland;
				if (LebensPartnerPersonalien != null) yield return LebensPartnerPersonalien;
				if (WeiterePersonalien != null) yield return WeiterePersonalien;
				if (InternetPraesenz != null) yield return InternetPraesenz;
				if (FinanzielleSituation != null) yield return FinanzielleSituation;
				if (KontakteNachrichtendienste != null) yield return KontakteNachrichtendienste;
				if (BeziehungenInStaaten != null) yield return BeziehungenInStaaten;
				if (BeziehungenKriminelleVereinigungen != null) yield return BeziehungenKriminelleVereinigungen;
				if (BeziehungenVerfassungsfeindlicheOrganisationen != null) yield return BeziehungenVerfassungsfeindlicheOrganisationen;
				if (AnhaengigeVerfahren != null) yield return AnhaengigeVerfahren;
				if (Sonstiges != null) yield return Sonstiges;
				if (ErgaenzendeAngaben != null) yield return ErgaenzendeAngaben;
				if (PersoenlichesGespraech != null) yield return PersoenlichesGespraech;
				if (Erreichbarkeiten != null) yield return Erreichbarkeiten;
			}
		}

		public int CollectionModifiedCount { get; set; }

		/// <summary>
		/// Always an empty sequence: this container exposes no lists of its own, only child view
		/// models.
		/// </summary>
		public IEnumerable<IList> Collections { get { return new IList[0]; } }

		#endregion

		/// <summary>
		/// Resolves each child interface from the IoC container and sets its ParentViewModel to
		/// this instance. It has to run before the constructor's subscriptions and before any Model
		/// assignment, since both dereference these fields.
		/// </summary>
		private void InitializeViewModel()
		{
			_Personalien = IoC.Get<IPersonalienUe1>();
			_Personalien.ParentViewModel = this;
			_WohnsitzeDeutschland = IoC.Get<IWohnsitzDeutschland>();
			_WohnsitzeDeutschland.ParentViewModel = this;
			_WohnsitzeAusland = IoC.Get<IWohnsitzAusland>();
			_WohnsitzeAusland.ParentViewModel = this;
			_LebensPartnerPersonalien = IoC.Get<IPersonalienLebenspartner>();
			_LebensPartnerPersonalien.ParentViewModel = this;
			_WeiterePersonalien = IoC.Get<IWeiterePersonalien>();
			_WeiterePersonalien.ParentViewModel = this;
			_InternetPraesenz = IoC.Get<IMADInternetSozialeNetze>();
			_InternetPraesenz.ParentViewModel = this;
			_FinanzielleSituation = IoC.Get<IFinanzielleSituation>();
			_FinanzielleSituation.ParentViewModel = this;
			_KontakteNachrichtendienste = IoC.Get<IKontakteNachrichtendienste>();
			_KontakteNachrichtendienste.ParentViewModel = this;
			_BeziehungenInStaaten = IoC.Get<IBeziehungenInStaaten>();
			_BeziehungenInStaaten.ParentViewModel = this;
			_BeziehungenKriminelleVereinigungen = IoC.Get<IBeziehungenKriminelleVereinigungen>();
			_BeziehungenKriminelleVereinigungen.ParentViewModel = this;
			_BeziehungenVerfassungsfeindlicheOrganisationen = IoC.Get<IBeziehungenVerfassungsfeindlicheOrganisationen>();
			_BeziehungenVerfassungsfeindlicheOrganisationen.ParentViewModel = this;
			_AnhaengigeVerfahren = IoC.Get<IAnhaengigeVerfahren>();
			_AnhaengigeVerfahren.ParentViewModel = this;
			_Sonstiges = IoC.Get<ISonstiges>();
			_Sonstiges.ParentViewModel = this;
			_ErgaenzendeAngaben = IoC.Get<IErgaenzendeAngaben>();
			_ErgaenzendeAngaben.ParentViewModel = this;
			_PersoenlichesGespraech = IoC.Get<IPersoenlichesGespraech>();
			_PersoenlichesGespraech.ParentViewModel = this;
			_Erreichbarkeiten = IoC.Get<IErreichbarkeit>();
			_Erreichbarkeiten.ParentViewModel = this;
		}

		private void LoadModelData()
		{
			var tmp = Model;
		}

		/// <summary>
		/// Reads under Model.Lock. Without a Model it returns default(DeclarationPersonKind), the
		/// enum's zero value.
		/// </summary>
		public DeclarationPersonKind PersonKind
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.PersonKind;
					}
				}
				return default(DeclarationPersonKind);
			}
		}

		private IPersonalienUe1 _Personalien;

		public IPersonalienUe1 Personalien
		{
			get { return _Personalien; }

			// The field is always replaced. The sub-model push, the notification and IsChanged
			// happen only when both the new child and Model are non-null, so assigning null, or
			// assigning before a Model exists, stores the value without notifying. The section
			// setters below follow the same rule.
			set
			{
				_Personalien = value;
				if (_Personalien != null && Model != null)
				{
					_Personalien.Model = Model.Personalien;
					NotifyOfPropertyChange("Personalien");
					IsChanged = true;
				}
			}
		}

		private IWohnsitzDeutschland _WohnsitzeDeutschland;

		public IWohnsitzDeutschland WohnsitzeDeutschland
		{
			get { return _WohnsitzeDeutschland; }

			set
			{
				_WohnsitzeDeutschland = value;
				if (_WohnsitzeDeutschland != null && Model != null)
				{
					_WohnsitzeDeutschland.Model = Model.WohnsitzeDeutschland;
					NotifyOfPropertyChange("WohnsitzeDeutschland");
					IsChanged = true;
				}
			}
		}

		private IWohnsitzAusland _WohnsitzeAusland;

		public IWohnsitzAusland WohnsitzeAusland
		{
			get { return _WohnsitzeAusland; }

			set
			{
				_WohnsitzeAusland = value;
				if (_WohnsitzeAusland != null && Model != null)
				{
					_WohnsitzeAusland.Model = Model.WohnsitzeAusland;
					NotifyOfPropertyChange("WohnsitzeAusland");
					IsChanged = true;
				}
			}
		}

		private IPersonalienLebenspartner _LebensPartnerPersonalien;

		public IPersonalienLebenspartner LebensPartnerPersonalien
		{
			get { return _LebensPartnerPersonalien; }

			set
			{
				_LebensPartnerPersonalien = value;
				if (_LebensPartnerPersonalien != null && Model != null)
				{
					_LebensPartnerPersonalien.Model = Model.LebensPartnerPersonalien;
					NotifyOfPropertyChange("LebensPartnerPersonalien");
					IsChanged = true;
				}
			}
		}

		private IWeiterePersonalien _WeiterePersonalien;

		public IWeiterePersonalien WeiterePersonalien
		{
			get { return _WeiterePersonalien; }

			set
			{
				_WeiterePersonalien = value;
				if (_WeiterePersonalien != null && Model != null)
				{
					_WeiterePersonalien.Model = Model.WeiterePersonalien;
					NotifyOfPropertyChange("WeiterePersonalien");
					IsChanged = true;
				}
			}
		}

		private IMADInternetSozialeNetze _InternetPraesenz;

		public IMADInternetSozialeNetze InternetPraesenz
		{
			get { return _InternetPraesenz; }

			set
			{
				_InternetPraesenz = value;
				if (_InternetPraesenz != null && Model != null)
				{
					_InternetPraesenz.Model = Model.InternetPraesenz;
					NotifyOfPropertyChange("InternetPraesenz");
					IsChanged = true;
				}
			}
		}

		private IFinanzielleSituation _FinanzielleSituation;

		public IFinanzielleSituation FinanzielleSituation
		{
			get { return _FinanzielleSituation; }

			set
			{
				_FinanzielleSituation = value;
				if (_FinanzielleSituation != null && Model != null)
				{
					_FinanzielleSituation.Model = Model.FinanzielleSituation;
					NotifyOfPropertyChange("FinanzielleSituation");
					IsChanged = true;
				}
			}
		}

		private IKontakteNachrichtendienste _KontakteNachrichtendienste;

		public IKontakteNachrichtendienste KontakteNachrichtendienste
		{
			get { return _KontakteNachrichtendienste; }

			set
			{
				_KontakteNachrichtendienste = value;
				if (_KontakteNachrichtendienste != null && Model != null)
				{
					_KontakteNachrichtendienste.Model = Model.KontakteNachrichtendienste;
					NotifyOfPropertyChange("KontakteNachrichtendienste");
					IsChanged = true;
				}
			}
		}

		private IBeziehungenInStaaten _BeziehungenInStaaten;

		public IBeziehungenInStaaten BeziehungenInStaaten
		{
			get { return _BeziehungenInStaaten; }

			set
			{
				_BeziehungenInStaaten = value;
				if (_BeziehungenInStaaten != null && Model != null)
				{
					_BeziehungenInStaaten.Model = Model.BeziehungenInStaaten;
					NotifyOfPropertyChange("BeziehungenInStaaten");
					IsChanged = true;
				}
			}
		}

		private IBeziehungenKriminelleVereinigungen _BeziehungenKriminelleVereinigungen;

		public IBeziehungenKriminelleVereinigungen BeziehungenKriminelleVereinigungen
		{
			get { return _BeziehungenKriminelleVereinigungen; }

			set
			{
				_BeziehungenKriminelleVereinigungen = value;
				if (_BeziehungenKriminelleVereinigungen != null && Model != null)
				{
					_BeziehungenKriminelleVereinigungen.Model = Model.BeziehungenKriminelleVereinigungen;
					NotifyOfPropertyChange("BeziehungenKriminelleVereinigungen");
					IsChanged = true;
				}
			}
		}

		private IBeziehungenVerfassungsfeindlicheOrganisationen _BeziehungenVerfassungsfeindlicheOrganisationen;

		public IBeziehungenVerfassungsfeindlicheOrganisationen BeziehungenVerfassungsfeindlicheOrganisationen
		{
			get { return _BeziehungenVerfassungsfeindlicheOrganisationen; }

			set
			{
				_BeziehungenVerfassungsfeindlicheOrganisationen = value;
				if (_BeziehungenVerfassungsfeindlicheOrganisationen != null && Model != null)
				{
					_BeziehungenVerfassungsfeindlicheOrganisationen.Model = Model.BeziehungenVerfassungsfeindlicheOrganisationen;
					NotifyOfPropertyChange("BeziehungenVerfassungsfeindlicheOrganisationen");
					IsChanged = true;
				}
			}
		}

		private IAnhaengigeVerfahren _AnhaengigeVerfahren;

		public IAnhaengigeVerfahren AnhaengigeVerfahren
		{
			get { return _AnhaengigeVerfahren; }

			set
			{
				_AnhaengigeVerfahren = value;
				if (_AnhaengigeVerfahren != null && Model != null)
				{
					_AnhaengigeVerfahren.Model = Model.AnhaengigeVerfahren;
					NotifyOfPropertyChange("AnhaengigeVerfahren");
					IsChanged = true;
				}
			}
		}

		private ISonstiges _Sonstiges;

		public ISonstiges Sonstiges
		{
			get { return _Sonstiges; }

			set
			{
				_Sonstiges = value;
				if (_Sonstiges != null && Model != null)
				{
					_Sonstiges.Model = Model.Sonstiges;
					NotifyOfPropertyChange("Sonstiges");
					IsChanged = true;
				}
			}
		}

		private IErgaenzendeAngaben _ErgaenzendeAngaben;

		public IErgaenzendeAngaben ErgaenzendeAngaben
		{
			get { return _ErgaenzendeAngaben; }

			set
			{
				_ErgaenzendeAngaben = value;
				if (_ErgaenzendeAngaben != null && Model != null)
				{
					_ErgaenzendeAngaben.Model = Model.ErgaenzendeAngaben;
					NotifyOfPropertyChange("ErgaenzendeAngaben");
					IsChanged = true;
				}
			}
		}

		private IPersoenlichesGespraech _PersoenlichesGespraech;

		public IPersoenlichesGespraech PersoenlichesGespraech
		{
			get { return _PersoenlichesGespraech; }

			set
			{
				// BestimmeGespraechsWunsch writes into _PersoenlichesGespraech, so a child
				// assigned here is the one that receives the conversation summary on the next
				// recomputation.
				_PersoenlichesGespraech = value;
				if (_PersoenlichesGespraech != null && Model != null)
				{
					_PersoenlichesGespraech.Model = Model.PersoenlichesGespraech;
					NotifyOfPropertyChange("PersoenlichesGespraech");
					IsChanged = true;
				}
			}
		}

		private IErreichbarkeit _Erreichbarkeiten;

		public IErreichbarkeit Erreichbarkeiten
		{
			get { return _Erreichbarkeiten; }

			set
			{
				_Erreichbarkeiten = value;
				if (_Erreichbarkeiten != null && Model != null)
				{
					_Erreichbarkeiten.Model = Model.Erreichbarkeiten;
					NotifyOfPropertyChange("Erreichbarkeiten");
					IsChanged = true;
				}
			}
		}

		public string DocumentId
		{
			// Reads under Model.Lock. It returns null when there is no Model.
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.DocumentId;
					}
				}
				return null;
			}

			set
			{
				// string.Equals compares ordinally and accepts null on either side, so an
				// unchanged value neither writes nor notifies, and without a Model the assignment
				// is dropped. The lock covers only the write, and the notification is raised after
				// the lock is released.
				if (Model != null && (!string.Equals(Model.DocumentId, value)))
				{
					lock (Model.Lock)
					{
						Model.DocumentId = value;
					}

					NotifyOfPropertyChange("DocumentId");
					IsChanged = true;
				}
			}
		}

		#region IModelValidator Members

		/// <summary>
		/// Each recognized name delegates to Validator.ValidateProperty with the whole Model and
		/// that name. Unknown names, or a missing Model, return null.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			ValidationResult result = null;

			if (Model != null)
			{
				switch (propertyName)
				{
					case "PersonKind":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "Personalien":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "WohnsitzeDeutschland":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "WohnsitzeAusland":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "LebensPartnerPersonalien":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "WeiterePersonalien":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "InternetPraesenz":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "FinanzielleSituation":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "KontakteNachrichtendienste":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "BeziehungenInStaaten":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "BeziehungenKriminelleVereinigungen":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "BeziehungenVerfassungsfeindlicheOrganisationen":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "AnhaengigeVerfahren":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "Sonstiges":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "ErgaenzendeAngaben":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "PersoenlichesGespraech":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "Erreichbarkeiten":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

					case "DocumentId":
						{
							result = Validator.ValidateProperty(Model, propertyName);
							break;
						}

				}
			}
			return result;
		}

		/// <summary>
		/// Validates the whole Model object through Validator.ValidateObject. The Model is passed
		/// as it is, including when it is null, unlike the per-property path, which checks for null
		/// first.
		/// </summary>
		protected override ValidationResult OnValidateModel()
		{
			return Validator.ValidateObject(Model);
		
		}

		#endregion
	}

}
