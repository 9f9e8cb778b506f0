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
	/// View-Item für WohnsitzDDRItem. 
	/// </summary>
	public class WohnsitzDDRViewItem : ViewItem<WohnsitzDDRItem>
	{
		/// <summary>
		/// The default constructor backs the view item with a new, empty WohnsitzDDRItem.
		/// </summary>
		public WohnsitzDDRViewItem() : base(new WohnsitzDDRItem())
		{
		}
		
		public WohnsitzDDRViewItem(WohnsitzDDRItem item) : base(item)
		{
		}
		
		/// <summary>
		/// Ermittelt ob eine Eigenschaft zu WohnsitzDDRItem gehört.
		/// </summary>
		/// <param name="propertyName">Name der zu prüfenden Eigenschaft.</param>
		/// <returns>true falls die Eigenschaft zu WohnsitzDDRItem gehört.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// The only model property is "Anschrift". Null, empty and differently cased names
			// return false.
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Anschrift" :
						return true;
				}
			}
			return false;
		}

		#region Bezeichner
		/// <summary>
		/// Adresse im Beitrittsgebiet.
		/// </summary>
		public string Anschrift
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Anschrift;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// Skips the write and the notification when the address is unchanged,
					// including null replaced by null.
					if (false == String.Equals(this.ModelItem.Anschrift, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Anschrift = value;
						}

						// Sent after leaving the lock, so change handlers run without holding the
						// model lock.
						NotifyOfPropertyChange(nameof(Anschrift));
					}
				}
			}
		}
		#endregion 

		/// <summary>
		/// Validiert eine Eigenschaft von WohnsitzDDRItem.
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
					case "Anschrift" :
						result = this.Validator.ValidateProperty<WohnsitzDDRItem>(this.ModelItem, propertyName);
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
			// Validates the whole item in one call, unlike the per-property path, which checks
			// only the listed names.
			return this.Validator.ValidateObject<WohnsitzDDRItem>(this.ModelItem);		
		}
				
	}
}
