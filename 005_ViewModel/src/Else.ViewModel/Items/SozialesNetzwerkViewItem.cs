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
	/// View-Item für SozialesNetzwerkItem. 
	/// </summary>
	public class SozialesNetzwerkViewItem : ViewItem<SozialesNetzwerkItem>
	{
		public SozialesNetzwerkViewItem() : base(new SozialesNetzwerkItem())
		{
		}
		
		public SozialesNetzwerkViewItem(SozialesNetzwerkItem item) : base(item)
		{
		}
		
		/// <summary>
		/// Ermittelt ob eine Eigenschaft zu SozialesNetzwerkItem gehört.
		/// </summary>
		/// <param name="propertyName">Name der zu prüfenden Eigenschaft.</param>
		/// <returns>true falls die Eigenschaft zu SozialesNetzwerkItem gehört.</returns>
		public static bool IsModelProperty(string propertyName)
		{
			// Only "Name" and "Nutzerkennung" count, compared case-sensitively. Null and empty
			// names return false without reaching the switch.
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Name" :
						return true;
					case "Nutzerkennung" :
						return true;
				}
			}
			return false;
		}

		#region Bezeichner
		/// <summary>
		/// Bezeichnung des Netzwerks/Internetangebots (z.B. Facebook, Telegram oder Chef-Blog)
		/// </summary>
		public string Name
		{
			get
			{
				// Returns null when no model item is attached, which callers cannot tell apart
				// from an unset name.
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Name;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					// Change detection uses ordinal comparison, so a value that differs only in
					// case is still written and announced.
					if (false == String.Equals(this.ModelItem.Name, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Name = value;
						}

						// Fired outside the lock, so subscribers never run while the model lock is
						// held.
						NotifyOfPropertyChange(nameof(Name));
					}
				}
			}
		}

		/// <summary>
		/// Nutzerkennung/Account, der diesem Gerät zugeordnet wurde
		/// </summary>
		public string Nutzerkennung
		{
			get
			{
				if (this.ModelItem == null)
					return null;
				lock (this.ModelItem.Lock)
				{
					return this.ModelItem.Nutzerkennung;
				}
			}
			set
			{
				if (this.ModelItem != null)
				{
					if (false == String.Equals(this.ModelItem.Nutzerkennung, value))
					{
						lock (this.ModelItem.Lock)
						{
							this.ModelItem.Nutzerkennung = value;
						}

						NotifyOfPropertyChange(nameof(Nutzerkennung));
					}
				}
			}
		}
		#endregion 

		/// <summary>
		/// Validiert eine Eigenschaft von SozialesNetzwerkItem.
		/// </summary>
		/// <param name="propertyName">Name der zu validierenden Eigenschaft.</param>
		/// <returns>Validierungsergebnis.</returns>
		protected override Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
		{
			Else.Base.Validation.ValidationResult result = null;
			if (this.ModelItem != null)
			{
				// Returns null for any other name, or when no model item is set. A null result
				// therefore does not show that the value was checked.
				switch (propertyName)
				{
					case "Name" :
						result = this.Validator.ValidateProperty<SozialesNetzwerkItem>(this.ModelItem, propertyName);
						break;
						
					case "Nutzerkennung" :
						result = this.Validator.ValidateProperty<SozialesNetzwerkItem>(this.ModelItem, propertyName);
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
			return this.Validator.ValidateObject<SozialesNetzwerkItem>(this.ModelItem);		
		}
				
	}
}
