/*
 * Wraps a VerfahrenItem for binding with four string properties that forward to model fields under
 * ModelItem.Lock and notify only when a value changes. Unlike the other view items here, it
 * registers no property pairs and no self handler. IsModelProperty and OnValidateModelProperty
 * list the same four names, and validation runs through Validator on the wrapped model.
 */
using Else.Base.Validation;
using Else.ViewModel.Framework;
using Else.Model.Items;

namespace Else.ViewModel.Items
{
    public class VerfahrenViewItem: ViewItem<VerfahrenItem>
    {        
        public VerfahrenViewItem() : base(new VerfahrenItem())
        {
        }

        public VerfahrenViewItem(VerfahrenItem item): base (item)
        {
        }

        // <summary>
        // Prüft die angegebene Eigenschaft, ob eine ModelItem-Property ist.
        // </summary>
        // <param name="propertyName">Der Name der zu prüfenden Eigenschaft</param>
        // <returns>True, wenn der Name einer ModelProperty entspricht, sonst False</returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false; otherwise the name must match one of the four
            // exactly, including case.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Art": return true;
                    case "Grund": return true;
                    case "Stelle": return true;
                    case "Aktenzeichen": return true;
                }
            }
            return false;
        }


		/// <summary>
		/// String forwarded to the model under its lock; null without a model.
		/// </summary>
		public string Art
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Art;
					}
				}
				return default;
			}
			set
			{
				// The change test runs before the lock; an equal value is neither written nor
				// announced.
				if (ModelItem != null && !string.Equals(ModelItem.Art, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Art = value;
					}
					NotifyOfPropertyChange(nameof(Art));					
				}
			}
		}

		/// <summary>
		/// Same forwarding pattern as Art, using the model's Grund.
		/// </summary>
		public string Grund
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Grund;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.Grund, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Grund = value;
					}
					NotifyOfPropertyChange(nameof(Grund));					
				}
			}
		}

		/// <summary>
		/// Same forwarding pattern, using the model's Stelle.
		/// </summary>
		public string Stelle
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Stelle;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.Stelle, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Stelle = value;
					}
					NotifyOfPropertyChange(nameof(Stelle));					
				}
			}
		}

		/// <summary>
		/// Same forwarding pattern, using the model's Aktenzeichen.
		/// </summary>
		public string Aktenzeichen
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Aktenzeichen;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.Aktenzeichen, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Aktenzeichen = value;
					}
					NotifyOfPropertyChange(nameof(Aktenzeichen));					
				}
			}
		}


		/// <summary>
		/// Delegates the four known names to Validator.ValidateProperty. Anything else, or a
		/// missing model, returns the default ValidationResult.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
			ValidationResult result = default;
			if (ModelItem != null)
			{
				switch (propertyName)
				{
					case "Art":
						result = Validator.ValidateProperty(ModelItem, propertyName);
						break;
					case "Grund":
						result = Validator.ValidateProperty(ModelItem, propertyName);
						break;
					case "Stelle":
						result = Validator.ValidateProperty(ModelItem, propertyName);
						break;
					case "Aktenzeichen":
						result = Validator.ValidateProperty(ModelItem, propertyName);
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// Validates the whole wrapped model with Validator.ValidateObject.
		/// </summary>
		protected override ValidationResult OnValidateModel()
		{
			return Validator.ValidateObject(ModelItem);
		}			

	}
}
