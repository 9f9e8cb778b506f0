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
	/// View-Item für InternetPraesenzItem. 
	/// </summary>
	public class InternetPraesenzViewItem : ViewItem<InternetPraesenzItem>
	{
		public InternetPraesenzViewItem() : base(new InternetPraesenzItem())
		{
		}
		
		public InternetPraesenzViewItem(InternetPraesenzItem item) : base(item)
		{
		}
		
		/// <summary>
		/// Ermittelt ob eine Eigenschaft zu InternetPraesenzItem gehört.
		/// </summary>
		/// <param name="propertyName">Name der zu prüfenden Eigenschaft.</param>
		/// <returns>true falls die Eigenschaft zu InternetPraesenzItem gehört.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// Keep these names in step with the cases in OnValidateModelProperty. A name accepted
			// here but missing there validates to null.
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Bezeichnung" :
						return true;
					case "Adresse" :
						return true;
				}
			}
			return false;
		}

		#region Bezeichner
		/// <summary>
		/// Internetdiensst , über den der Beschuldigte Kommunikation anbietet (z.B. Foren, Chatrooms oder E-Mailanbieter)
		/// </summary>
		public string Bezeichnung
		{
			get
			{
				// With no model item the getter reports null instead of throwing. The setter
				// ignores the value in that case.
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Bezeichnung;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// Equal values, including null against null, skip both the write and the
					// notification, so assigning the same text again raises no change event.
					if (false == String.Equals(this.ModelItem.Bezeichnung, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Bezeichnung = value;
						}

						// The notification comes after the lock is released, so handlers never run
						// inside the model lock.
						NotifyOfPropertyChange(nameof(Bezeichnung));
					}
				}
			}
		}

		/// <summary>
		/// Account-/E-Mailadresse oder des URL bei dem der Beschuldigte vertreten ist
		/// </summary>
		public string Adresse
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Adresse;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.Adresse, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Adresse = value;
						}

						NotifyOfPropertyChange(nameof(Adresse));
					}
				}
			}
		}
		#endregion 

		/// <summary>
		/// Validiert eine Eigenschaft von InternetPraesenzItem.
		/// </summary>
		/// <param name="propertyName">Name der zu validierenden Eigenschaft.</param>
		/// <returns>Validierungsergebnis.</returns>
		protected override Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
		{
			Else.Base.Validation.ValidationResult result = null;
			if (this.ModelItem != null)
			{
				switch (propertyName)
				{
					// The property name goes to the validator unchanged, so each case must spell
					// the model property name exactly.
					case "Bezeichnung" :
						result = this.Validator.ValidateProperty<InternetPraesenzItem>(this.ModelItem, propertyName);
						break;
						
					case "Adresse" :
						result = this.Validator.ValidateProperty<InternetPraesenzItem>(this.ModelItem, propertyName);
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
			return this.Validator.ValidateObject<InternetPraesenzItem>(this.ModelItem);		
		}
				
	}
}
