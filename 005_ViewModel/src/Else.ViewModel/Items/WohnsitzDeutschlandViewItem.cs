/*
 * Wraps a WohnsitzDeutschlandItem for binding, with the same read-under-lock, notify-on-change
 * properties as WohnsitzAuslandViewItem plus Bundesland and Hauptwohnung. The constructors
 * register property dependencies and subscribe the item to its own PropertyChanged event. That
 * handler clears the model's postcode and city confirmation flags when Postleitzahl or Ort change,
 * so a confirmation given for an earlier value is not kept. Validation goes through the shared
 * Validator, either by property name or for the whole item.
 */
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model;
using Else.Model.Items;
using Else.Model.Types;
using Else.ViewModel.Framework;
using System;
using Else.Model.MasterData;
using Else.Base.Validation;

namespace Else.ViewModel.Items {			
	public class WohnsitzDeutschlandViewItem : ViewItem<WohnsitzDeutschlandItem> {

		#region ctors	
		
		/// <summary>
		/// Starts from a new, empty model item, so ModelItem is set from the outset.
		/// </summary>
		public WohnsitzDeutschlandViewItem()
			: base(new WohnsitzDeutschlandItem() ) {
						
			AddPropertyDependencies();			
		}
		
		/// <summary>
		/// Wraps an existing model item and goes through the same registration, including the event
		/// subscription.
		/// </summary>
		public WohnsitzDeutschlandViewItem( WohnsitzDeutschlandItem item )
			: base( item ) {
						
			AddPropertyDependencies();			
		}
		
		/// <summary>
		/// Adresse depends on Strasse, Hausnummer, Postleitzahl, Ort and Bundesland, and only the
		/// VonDatum-to-BisDatum pair passes true. Because the subscription is made here, each
		/// constructor attaches the handler exactly once per instance.
		/// </summary>
		private void AddPropertyDependencies() {
								
			AddPropertyDependency( () => VonDatum, () => BisDatum, true );
			AddPropertyDependency( () => BisDatum, () => Strasse, false );
			AddPropertyDependency( () => BisDatum, () => Hausnummer, false );
			AddPropertyDependency( () => BisDatum, () => Postleitzahl, false );
			AddPropertyDependency( () => Strasse, () => Adresse, false );
			AddPropertyDependency( () => Hausnummer, () => Adresse, false );
			AddPropertyDependency( () => Postleitzahl, () => Adresse, false );
			AddPropertyDependency( () => Ort, () => Adresse, false );
			AddPropertyDependency( () => Bundesland, () => Adresse, false );			
		
			PropertyChanged += Self_PropertyChanged;
		}
		
		/// <summary>
		/// While this is true, Self_PropertyChanged returns at once and ignores every notification.
		/// </summary>
		bool selfNotifying = false;
        /// <summary>
        /// Runs for every PropertyChanged this item raises, and the setters raise it only on a real
        /// value change. So writing an equal Postleitzahl or Ort leaves the confirmation flags
        /// untouched.
        /// </summary>
        private void Self_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e ) {
            if( selfNotifying ) return;

            if( e.PropertyName.Equals( CSUtils.PN( () => Postleitzahl ) ) ) {
				// reset the confirmation when the postleitzahl is changed through the ui layer
				if( ModelItem != null && !IsDependentPropertyNotifying ) {
					// Skipped while IsDependentPropertyNotifying is true, so a Postleitzahl
					// notification raised on behalf of a dependency does not clear the flag. The
					// Ort branch below has no such check and resets on any Ort notification.
					ModelItem.PlzNotFromListConfirmed.Confirmed = false;
				}
			}
			else if( e.PropertyName.Equals( CSUtils.PN( () => Ort ) ) ) {
				// reset the confirmation when the city is changed
				if( ModelItem != null ) {
					ModelItem.CityNotFromListConfirmed.Confirmed = false;
				}
			}
        }
		#endregion
	
		#region Static Helpers
		
		/// <summary>
		/// Exact, case-sensitive match over nine names, including Hauptwohnung, which has no
		/// registered dependency. A null or empty name returns false.
		/// </summary>
		public static bool IsModelProperty( string propertyName ) {
		
			if( !string.IsNullOrEmpty( propertyName ) ) {			
				switch( propertyName ) {
				case "VonDatum":
				case "BisDatum":
				case "Strasse":
				case "Hausnummer":
				case "Postleitzahl":
				case "Ort":
				case "Bundesland":
				case "Hauptwohnung":
				case "Adresse":
				return true;
				}								
			}
			return false;									
		}

		#endregion

		/// <summary>
		/// Same pattern as the other properties: null or default without a model item, reads and
		/// writes under ModelItem.Lock, and a notification outside the lock only after a real
		/// change.
		/// </summary>
		public YearMonth? VonDatum { 
			get {
				if( ModelItem == null ) {
					return default( YearMonth? );
				}
				lock( ModelItem.Lock ) {
					return ModelItem.VonDatum;
				}
			}
			set {
				if( ModelItem != null && !object.Equals( ModelItem.VonDatum, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.VonDatum = value;
					}
					NotifyOfPropertyChange( "VonDatum" );
				}
			}
		}

		public YearMonth? BisDatum { 
			get {
				if( ModelItem == null ) {
					return default( YearMonth? );
				}
				lock( ModelItem.Lock ) {
					return ModelItem.BisDatum;
				}
			}
			set {
				if( ModelItem != null && !object.Equals( ModelItem.BisDatum, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.BisDatum = value;
					}
					NotifyOfPropertyChange( "BisDatum" );
				}
			}
		}

		public string Strasse { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Strasse;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.Strasse, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Strasse = value;
					}
					NotifyOfPropertyChange( "Strasse" );
				}
			}
		}

		public string Hausnummer { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Hausnummer;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.Hausnummer, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Hausnummer = value;
					}
					NotifyOfPropertyChange( "Hausnummer" );
				}
			}
		}

		public string Postleitzahl { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Postleitzahl;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.Postleitzahl, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Postleitzahl = value;
					}
					NotifyOfPropertyChange( "Postleitzahl" );
				}
			}
		}

		public string Ort { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Ort;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.Ort, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Ort = value;
					}
					NotifyOfPropertyChange( "Ort" );
				}
			}
		}

		public MDLocalizedText Bundesland { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Bundesland;
				}
			}
			set {
				// Bundesland is compared with MDValue.Equals rather than by reference, so an equal
				// master-data instance causes no write and no notification.
				if( ModelItem != null && !MDValue.Equals( ModelItem.Bundesland, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Bundesland = value;
					}
					NotifyOfPropertyChange( "Bundesland" );
				}
			}
		}

		public bool? Hauptwohnung { 
			get {
				if( ModelItem == null ) {
					return default( bool? );
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Hauptwohnung;
				}
			}
			set {
				// For the nullable bool, null, false and true are three distinct values, so
				// clearing an answer back to null is written and notified.
				if( ModelItem != null && !object.Equals( ModelItem.Hauptwohnung, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Hauptwohnung = value;
					}
					NotifyOfPropertyChange( "Hauptwohnung" );
				}
			}
		}

		public string Adresse { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Adresse;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.Adresse, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Adresse = value;
					}
					NotifyOfPropertyChange( "Adresse" );
				}
			}
		}

		#region OnValidateModel

		/// <summary>
		/// Returns null without a model item or for a name outside the nine handled here. Each
		/// handled name goes unchanged to Validator.ValidateProperty.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty( string propertyName ) {
			
			ValidationResult result = null;
			if( ModelItem != null ) {			
				switch( propertyName ) {
				case "VonDatum":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "BisDatum":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Strasse":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Hausnummer":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Postleitzahl":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Ort":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Bundesland":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Hauptwohnung":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				case "Adresse":
					result = Validator.ValidateProperty<WohnsitzDeutschlandItem>( ModelItem, propertyName );
					break;
				}								
			}
			
			return result;
		}

		/// <summary>
		/// Validates the whole model item at once, whichever property last changed.
		/// </summary>
		protected override ValidationResult OnValidateModel() {
		
			return Validator.ValidateObject<WohnsitzDeutschlandItem>( ModelItem );		
		}
		
		#endregion
	}
}
