/*
 * Wraps an ErmittlungsStrafVerfahrenItem model object so a view can read, edit and validate it.
 * Each model field is exposed as a property that reads and writes under the model's Lock and
 * raises a change notification only when the value really changes. Both constructors register
 * links between related properties and subscribe the item to its own PropertyChanged event.
 * Through that subscription, a new Abschluss clears Paragraph unless the case is an Einstellung,
 * and refreshes the computed AbschlussIstEinstellung. IsModelProperty and OnValidateModelProperty
 * recognise the same nine property names, and the actual checks are handed to the inherited
 * Validator.
 */
#pragma warning disable 659

using System;
using System.Linq.Expressions;
using System.Xml.Serialization;

using Else.Base.Utils;
using Else.Model.Items;
using Else.Model.Types;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Items
{	
	/// <summary>
	/// View-Item für ErmittlungsStrafVerfahrenItem. 
	/// </summary>
	public class ErmittlungsStrafVerfahrenViewItem : ViewItem<ErmittlungsStrafVerfahrenItem>
	{
		/// <summary>
		/// The parameterless constructor starts from an empty model item and then does the same
		/// setup as the other constructor.
		/// </summary>
		public ErmittlungsStrafVerfahrenViewItem() : base(new ErmittlungsStrafVerfahrenItem())
		{
			// Dependencies are registered before the PropertyChanged subscription, and both
			// constructors must keep this pair of calls.
			AddPropertyDependencies();
			this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Self_PropertyChanged);
		}
		
		public ErmittlungsStrafVerfahrenViewItem(ErmittlungsStrafVerfahrenItem item) : base(item)
		{
			AddPropertyDependencies();
			this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Self_PropertyChanged);
		}

		/// <summary>
		/// Registers pairs that link StelleName and StelleOrt with StelleDaten, Abschluss and
		/// Paragraph with AbschlussDaten, and Abschluss with Paragraph and Strafmass, so one change
		/// can announce its related properties too.
		/// </summary>
		private void AddPropertyDependencies()
		{
			this.AddPropertyDependency(() => StelleName, () => StelleDaten);
			this.AddPropertyDependency(() => StelleOrt, () => StelleDaten);
			this.AddPropertyDependency(() => Abschluss, () => AbschlussDaten);
			this.AddPropertyDependency(() => Paragraph, () => AbschlussDaten);
			this.AddPropertyDependency(() => Abschluss, () => Paragraph);
			this.AddPropertyDependency(() => Abschluss, () => Strafmass);
		}

		/// <summary>
		/// Computed from Abschluss and never stored. It is false when no model item exists, because
		/// Abschluss then yields Undefined.
		/// </summary>
		public bool AbschlussIstEinstellung
		{
			get { return this.Abschluss.Equals(Verfahrensabschluss.Einstellung); }
		}

		private void Self_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only a change of Abschluss is handled here. The property name is obtained from the
			// lambda, not from a literal string.
			if (e.PropertyName.Equals(Else.Base.Utils.CSUtils.PN<Verfahrensabschluss>(() => Abschluss)))
			{
				// Paragraph only applies to an Einstellung. For example, switching Abschluss away
				// from Einstellung while Paragraph holds a value resets it to "", which runs
				// through the Paragraph setter and raises its own notification.
				if (!this.AbschlussIstEinstellung)
				{ 
					Paragraph = "";
				}
				// AbschlussIstEinstellung has no setter to notify for it, so the change is
				// announced here whenever Abschluss changes.
				this.NotifyOfPropertyChange(() => AbschlussIstEinstellung);
			}
		}
		
		/// <summary>
		/// Ermittelt ob eine Eigenschaft zu ErmittlungsStrafVerfahrenItem gehört.
		/// </summary>
		/// <param name="propertyName">Name der zu prüfenden Eigenschaft.</param>
		/// <returns>true falls die Eigenschaft zu ErmittlungsStrafVerfahrenItem gehört.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// A null or empty name returns false, and so does any name outside the nine model
			// fields.
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Anschuldigung" :
						return true;
					case "Abschluss" :
						return true;
					case "Paragraph" :
						return true;
					case "Strafmass" :
						return true;
					case "StelleName" :
						return true;
					case "StelleOrt" :
						return true;
					case "Aktenzeichen" :
						return true;
					case "AbschlussDaten" :
						return true;
					case "StelleDaten" :
						return true;
				}
			}
			return false;
		}

		#region Bezeichner
		/// <summary>
		/// Anschuldigung.
		/// </summary>
		public string Anschuldigung
		{
			get
			{
				// With no model item, reads return null instead of failing.
				if (this.ModelItem == null)
					return null;
				// Reads take the model's Lock so they do not overlap a write made through another
				// setter.
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Anschuldigung;
				}
			}
			set
			{
				// With no model item, the assignment is silently ignored.
				if (this.ModelItem != null)
				{
					// Assigning a value equal to the stored one neither writes nor notifies. The
					// write happens under the lock, and the notification is raised only after the
					// lock is released.
					if (false == String.Equals(this.ModelItem.Anschuldigung, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Anschuldigung = value;
						}

						NotifyOfPropertyChange(nameof(Anschuldigung));
					}
				}
			}
		}

		/// <summary>
		/// Verfahrensabschluß.
		/// </summary>
		public Verfahrensabschluss Abschluss
		{
			get
			{
				// Undefined stands in for a missing model item, which mirrors the null returned by
				// the string properties.
				if (this.ModelItem == null)
					return Verfahrensabschluss.Undefined;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Abschluss;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// Object.Equals compares the enum values, so setting the same Abschluss again
					// triggers no notification and no Paragraph reset.
					if (false == Object.Equals(this.ModelItem.Abschluss, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Abschluss = value;
						}

						NotifyOfPropertyChange(nameof(Abschluss));
					}
				}
			}
		}

		/// <summary>
		/// Rechtsgrundlage.
		/// </summary>
		public string Paragraph
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Paragraph;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// The Abschluss handler writes "" here. A later assignment of "" is then a
					// no-op, while a null value still counts as different from "".
					if (false == String.Equals(this.ModelItem.Paragraph, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Paragraph = value;
						}

						NotifyOfPropertyChange(nameof(Paragraph));
					}
				}
			}
		}

		/// <summary>
		/// Strafmaß.
		/// </summary>
		public string Strafmass
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Strafmass;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.Strafmass, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Strafmass = value;
						}

						NotifyOfPropertyChange(nameof(Strafmass));
					}
				}
			}
		}

		/// <summary>
		/// Bezeichnung der Ermittlungsbehörde.
		/// </summary>
		public string StelleName
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.StelleName;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.StelleName, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.StelleName = value;
						}

						NotifyOfPropertyChange(nameof(StelleName));
					}
				}
			}
		}

		/// <summary>
		/// Sitz der Ermittlungsbehörde (Ort, PLZ).
		/// </summary>
		public string StelleOrt
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.StelleOrt;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.StelleOrt, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.StelleOrt = value;
						}

						NotifyOfPropertyChange(nameof(StelleOrt));
					}
				}
			}
		}

		/// <summary>
		/// Aktenzeichen der Ermittlungsbehörde.
		/// </summary>
		public string Aktenzeichen
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Aktenzeichen;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.Aktenzeichen, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Aktenzeichen = value;
						}

						NotifyOfPropertyChange(nameof(Aktenzeichen));
					}
				}
			}
		}

		/// <summary>
		/// Datum Verfahrensabschluß
		/// </summary>
		public string AbschlussDaten
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.AbschlussDaten;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.AbschlussDaten, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.AbschlussDaten = value;
						}

						NotifyOfPropertyChange(nameof(AbschlussDaten));
					}
				}
			}
		}

		/// <summary>
		/// Daten alle wichtigen Daten zur Ermittlungsbehörde
		/// </summary>
		public string StelleDaten
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.StelleDaten;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.StelleDaten, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.StelleDaten = value;
						}

						NotifyOfPropertyChange(nameof(StelleDaten));
					}
				}
			}
		}
		#endregion 

		/// <summary>
		/// Validiert eine Eigenschaft von ErmittlungsStrafVerfahrenItem.
		/// </summary>
		/// <param name="propertyName">Name der zu validierenden Eigenschaft.</param>
		/// <returns>Validierungsergebnis.</returns>
		protected override Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
		{
			// The result stays null when no model item exists or the name is not one of the listed
			// fields.
			Else.Base.Validation.ValidationResult result = null;
			if (this.ModelItem != null)
			{
				// Every case makes the same Validator call. The list keeps validation limited to
				// the same names that IsModelProperty accepts.
				switch (propertyName)
				{
					case "Anschuldigung" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "Abschluss" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "Paragraph" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "Strafmass" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "StelleName" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "StelleOrt" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "Aktenzeichen" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "AbschlussDaten" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
						
					case "StelleDaten" :
						result = this.Validator.ValidateProperty<ErmittlungsStrafVerfahrenItem>(this.ModelItem, propertyName);
						break;
				}
			}
			return result;		
		}
		
		/// <summary>
		/// Validiert das aktuelle Element.
		/// </summary>
		/// <returns>Validierungsergebnis.</returns>
		protected override Base.Validation.ValidationResult OnValidateModel()
		{
			// Validates the whole model item at once instead of property by property.
			return this.Validator.ValidateObject<ErmittlungsStrafVerfahrenItem>(this.ModelItem);		
		}
				
	}
}
