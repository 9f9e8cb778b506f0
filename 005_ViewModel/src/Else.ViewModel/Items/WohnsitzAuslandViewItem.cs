/*
 * Wraps a WohnsitzAuslandItem so it can be bound to a view. Each public property reads and writes
 * the matching model field under the model's Lock object, and it raises a change notification only
 * when the value really changes. The constructors register which properties depend on which
 * others, linking for example the address parts to Adresse. Validation goes back to the shared
 * Validator, either for one property name or for the whole item. IsModelProperty tells callers
 * which names map onto model fields.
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
	public class WohnsitzAuslandViewItem : ViewItem<WohnsitzAuslandItem> {

		#region ctors	
		
		/// <summary>
		/// Creates a fresh model item, so a view item built this way starts with a non-null
		/// ModelItem.
		/// </summary>
		public WohnsitzAuslandViewItem()
			: base(new WohnsitzAuslandItem() ) {
						
			AddPropertyDependencies();			
		}
		
		/// <summary>
		/// Wraps an existing model item and registers the same dependencies as the parameterless
		/// constructor, so both construction paths behave alike.
		/// </summary>
		public WohnsitzAuslandViewItem( WohnsitzAuslandItem item )
			: base( item ) {
						
			AddPropertyDependencies();			
		}
		
		/// <summary>
		/// Each call pairs a source property with a dependent one. Adresse depends on five sources
		/// (Strasse, Hausnummer, Postleitzahl, Ort, Staat), and BisDatum feeds four properties.
		/// Only the VonDatum-to-BisDatum and Staat-to-StaatText pairs pass true as the third
		/// argument.
		/// </summary>
		private void AddPropertyDependencies() {
								
			AddPropertyDependency( () => VonDatum, () => BisDatum, true );
			AddPropertyDependency( () => BisDatum, () => Strasse, false );
			AddPropertyDependency( () => BisDatum, () => Hausnummer, false );
			AddPropertyDependency( () => BisDatum, () => Postleitzahl, false );
			AddPropertyDependency( () => BisDatum, () => AnlassDesAufenthalts, false );
			AddPropertyDependency( () => Strasse, () => Adresse, false );
			AddPropertyDependency( () => Hausnummer, () => Adresse, false );
			AddPropertyDependency( () => Postleitzahl, () => Adresse, false );
			AddPropertyDependency( () => Ort, () => Adresse, false );
			AddPropertyDependency( () => Staat, () => Adresse, false );
			AddPropertyDependency( () => Staat, () => StaatText, true );
		}		
		
		#endregion
	
		#region Static Helpers
		
		/// <summary>
		/// Matching is exact and case-sensitive: "Ort" returns true, while "ort", an empty name or
		/// null returns false. All ten public data properties are listed, including the
		/// derived-looking StaatText and Adresse.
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
				case "Staat":
				case "StaatText":
				case "AnlassDesAufenthalts":
				case "Adresse":
				return true;
				}								
			}
			return false;									
		}

		#endregion

		/// <summary>
		/// Every property below follows one pattern. The getter returns null or default when no
		/// model item is set, and otherwise reads under ModelItem.Lock. The setter does nothing
		/// without a model item or when the new value equals the old one, so writing back an
		/// unchanged value raises no notification.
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
				// object.Equals on the boxed nullable compares values, so setting null over null
				// counts as equal and skips both the write and the notification.
				if( ModelItem != null && !object.Equals( ModelItem.VonDatum, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.VonDatum = value;
					}
					// The notification is raised after the lock block ends, so code reached from
					// here does not run while holding the model's lock.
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
				// string.Equals compares ordinally, so a change only in letter case still counts
				// as a change and is written and notified.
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

		public MDState Staat { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.Staat;
				}
			}
			set {
				// Master-data values are compared through MDValue.Equals rather than by reference,
				// so a different instance that MDValue.Equals treats as equal is not written.
				if( ModelItem != null && !MDValue.Equals( ModelItem.Staat, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.Staat = value;
					}
					NotifyOfPropertyChange( "Staat" );
				}
			}
		}

		public string StaatText { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.StaatText;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.StaatText, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.StaatText = value;
					}
					NotifyOfPropertyChange( "StaatText" );
				}
			}
		}

		public string AnlassDesAufenthalts { 
			get {
				if( ModelItem == null ) {
					return null;
				}
				lock( ModelItem.Lock ) {
					return ModelItem.AnlassDesAufenthalts;
				}
			}
			set {
				if( ModelItem != null && !string.Equals( ModelItem.AnlassDesAufenthalts, value ) ) {
					lock( ModelItem.Lock ) {
						ModelItem.AnlassDesAufenthalts = value;
					}
					NotifyOfPropertyChange( "AnlassDesAufenthalts" );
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
		/// Returns null when there is no model item or when the name is not one of the ten handled
		/// here. Each handled name is passed unchanged to Validator.ValidateProperty, so a new
		/// property must be added to this switch before it can be validated on its own.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty( string propertyName ) {
			
			ValidationResult result = null;
			if( ModelItem != null ) {			
				switch( propertyName ) {
				case "VonDatum":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "BisDatum":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Strasse":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Hausnummer":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Postleitzahl":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Ort":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Staat":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "StaatText":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "AnlassDesAufenthalts":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				case "Adresse":
					result = Validator.ValidateProperty<WohnsitzAuslandItem>( ModelItem, propertyName );
					break;
				}								
			}
			
			return result;
		}

		/// <summary>
		/// Validates the whole model item in one call, independent of which property last changed.
		/// </summary>
		protected override ValidationResult OnValidateModel() {
		
			return Validator.ValidateObject<WohnsitzAuslandItem>( ModelItem );		
		}
		
		#endregion
	}
}
