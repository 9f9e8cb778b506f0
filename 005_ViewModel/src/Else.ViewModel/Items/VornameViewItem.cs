/*
 * Wraps a VornameItem for binding: its single string property forwards to the model under
 * ModelItem.Lock and notifies only on change, and validation for that one name, or for the whole
 * object, is passed to Validator.
 */
using Else.Base.Validation;
using Else.ViewModel.Framework;
using Else.Model.Items;

namespace Else.ViewModel.Items
{
    public class VornameViewItem: ViewItem<VornameItem>
    {        
        public VornameViewItem() : base(new VornameItem())
        {
        }

        public VornameViewItem(VornameItem item): base (item)
        {
        }

        // <summary>
        // Prüft die angegebene Eigenschaft, ob eine ModelItem-Property ist.
        // </summary>
        // <param name="propertyName">Der Name der zu prüfenden Eigenschaft</param>
        // <returns>True, wenn der Name einer ModelProperty entspricht, sonst False</returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Returns true only for the exact, case-sensitive name "Vorname"; null or empty input
            // returns false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Vorname": return true;
                }
            }
            return false;
        }


        public string Vorname
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.Vorname;
                    }
                }
                return default;
            }
            set
            {
                // An equal value is neither written nor announced. Without a model the setter does
                // nothing and the getter returns null.
                if (ModelItem != null && !string.Equals(ModelItem.Vorname, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.Vorname = value;
                    }
                    NotifyOfPropertyChange(nameof(Vorname));
                }
            }
        }


		/// <summary>
		/// Only "Vorname" is validated. Any other name, or a missing model, returns the default
		/// ValidationResult.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = default;
            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "Vorname":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Whole-object validation of the wrapped model.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(ModelItem);
        }			

	}
}
