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
	/// View-Item für FruehererVornameItem. 
	/// </summary>
	public class FruehererVornameViewItem : ViewItem<FruehererVornameItem>
	{
		/// <summary>
		/// Wraps a new, empty model item, so the properties start out backed by a model rather than
		/// returning null.
		/// </summary>
		public FruehererVornameViewItem() : base(new FruehererVornameItem())
		{
		}
		
		public FruehererVornameViewItem(FruehererVornameItem item) : base(item)
		{
		}
		
		/// <summary>
		/// Ermittelt ob eine Eigenschaft zu FruehererVornameItem gehört.
		/// </summary>
		/// <param name="propertyName">Name der zu prüfenden Eigenschaft.</param>
		/// <returns>true falls die Eigenschaft zu FruehererVornameItem gehört.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// Null or empty names are never model properties. The switch matches case-sensitively,
			// so "vorname" returns false.
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Vorname" :
						return true;
				}
			}
			return false;
		}

		#region Bezeichner
		/// <summary>
		/// Vorname.
		/// </summary>
		public string Vorname
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Vorname;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// The values are compared ordinally before the lock is taken. Since null
					// equals null, setting null over null changes nothing and raises no
					// notification.
					if (false == String.Equals(this.ModelItem.Vorname, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Vorname = value;
						}

						// Raised only after the lock is released, so change handlers never run
						// while the model lock is held.
						NotifyOfPropertyChange(nameof(Vorname));
					}
				}
			}
		}
		#endregion 

		/// <summary>
		/// Validiert eine Eigenschaft von FruehererVornameItem.
		/// </summary>
		/// <param name="propertyName">Name der zu validierenden Eigenschaft.</param>
		/// <returns>Validierungsergebnis.</returns>
		protected override Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
		{
			Else.Base.Validation.ValidationResult result = null;
			if (this.ModelItem != null)
			{
				// Unknown names and a missing model item both yield null instead of a validator
				// call.
				switch (propertyName)
				{
					case "Vorname" :
						result = this.Validator.ValidateProperty<FruehererVornameItem>(this.ModelItem, propertyName);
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
			return this.Validator.ValidateObject<FruehererVornameItem>(this.ModelItem);		
		}
				
	}
}
