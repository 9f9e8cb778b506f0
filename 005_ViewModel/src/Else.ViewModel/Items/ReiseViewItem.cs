/*
 * Wraps a ReiseItem for binding with six properties: two dates with their format strings,
 * ZielAnlass, and a TripPerson. Each property forwards to a model field under ModelItem.Lock and
 * notifies only on real changes. The constructors register property pairs with the base class and
 * attach an empty handler to the instance's own PropertyChanged. IsModelProperty and
 * OnValidateModelProperty cover the same six names, and validation runs through Validator on the
 * wrapped model.
 */
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Types;
using Else.ViewModel.Framework;

using static Else.Base.Utils.CSUtils;

namespace Else.ViewModel.Items
{
    public class ReiseViewItem: ViewItem<Model.Items.ReiseItem>
    {
        /// <summary>
        /// Creates a new empty ReiseItem so the view item can stand alone.
        /// </summary>
        public ReiseViewItem() : base(new Model.Items.ReiseItem())
        {            
            AddPropertyDependencies();
        }

        public ReiseViewItem(Model.Items.ReiseItem item): base (item)
        {
            AddPropertyDependencies();
        }

        /// <summary>
        /// Pairs each date with its format string, VonDatum with BisDatum (passing true as the
        /// third argument), and Person with VonDatum. Each constructor calls this once per
        /// instance.
        /// </summary>
        private void AddPropertyDependencies()
        {
            AddPropertyDependency<string, Date?>(() => VonDatumFormat, () => VonDatum);
            AddPropertyDependency<Date?, Date?>(() => VonDatum, () => BisDatum, true);
			AddPropertyDependency<TripPerson, Date?>(() => Person, () => VonDatum);
			AddPropertyDependency<string, Date?>(() => BisDatumFormat, () => BisDatum);            
            PropertyChanged += Self_PropertyChanged;
        }

        private void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {            
        }			

		// <summary>
		// Prüft die angegebene Eigenschaft, ob eine ModelItem-Property ist.
		// </summary>
		// <param name="propertyName">Der Name der zu prüfenden Eigenschaft</param>
		// <returns>True, wenn der Name einer ModelProperty entspricht, sonst False</returns>
		public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false. The switch is case-sensitive, so "Person" returns
            // true and "person" returns false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {                        
                    case "VonDatum": return true;
                    case "VonDatumFormat": return true;
                    case "BisDatum": return true;
                    case "BisDatumFormat": return true;
                    case "ZielAnlass": return true;
                    case "Person": return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Start date of the trip; it reads as null without a model.
        /// </summary>
        public Date? VonDatum
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.VonDatum;
                    }
                }
                return default;
            }
            set
            {
                // object.Equals treats two nulls as equal, so clearing an already empty date
                // raises nothing.
                if (ModelItem != null && !object.Equals(ModelItem.VonDatum, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.VonDatum = value;
                    }
                    NotifyOfPropertyChange(nameof(VonDatum));                   
                }
            }
        }

		/// <summary>
		/// Format string stored beside VonDatum. It is written under the lock and announced only
		/// when it changes.
		/// </summary>
		public string VonDatumFormat
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.VonDatumFormat;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.VonDatumFormat, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.VonDatumFormat = value;
					}
					NotifyOfPropertyChange(nameof(VonDatumFormat));					
				}
			}
		}

        /// <summary>
        /// End date of the trip, paired with VonDatum and BisDatumFormat.
        /// </summary>
        public Date? BisDatum
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.BisDatum;
                    }
                }
                return default;
            }
            set
            {
                // The same change test as VonDatum; the notification is raised after the lock
                // block ends.
                if (ModelItem != null && !object.Equals(ModelItem.BisDatum, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.BisDatum = value;
                    }
                    NotifyOfPropertyChange(nameof(BisDatum));                   
                }
            }
        }

		/// <summary>
		/// Format string stored beside BisDatum; null without a model.
		/// </summary>
		public string BisDatumFormat
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.BisDatumFormat;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.BisDatumFormat, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.BisDatumFormat = value;
					}
					NotifyOfPropertyChange(nameof(BisDatumFormat));					
				}
			}
		}

		/// <summary>
		/// Free text forwarded to the model. string.Equals decides whether a change is written and
		/// announced.
		/// </summary>
		public string ZielAnlass
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.ZielAnlass;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.ZielAnlass, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.ZielAnlass = value;
					}
					NotifyOfPropertyChange(nameof(ZielAnlass));					
				}
			}
		}

        /// <summary>
        /// TripPerson forwarded to the model; without a model it reads as the type's default.
        /// </summary>
        public TripPerson Person
        {
            get
            {
                if (ModelItem != null)
                {
                    lock (ModelItem.Lock)
                    {
                        return ModelItem.Person;
                    }
                }
                return default;
            }
            set
            {
                // object.Equals returns true for two nulls, and otherwise calls TripPerson's
                // Equals to decide whether the value changed.
                if (ModelItem != null && !object.Equals(ModelItem.Person, value))
                {
                    lock (ModelItem.Lock)
                    {
                        ModelItem.Person = value;
                    }
                    NotifyOfPropertyChange(nameof(Person));
                }
            }
        }


        /// <summary>
        /// Only the six model names reach Validator.ValidateProperty. Any other name, a null name
        /// or a missing model returns the default ValidationResult.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = default;
            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "VonDatum":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "VonDatumFormat":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "BisDatum":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "BisDatumFormat":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "ZielAnlass":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                    case "Person":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Validates the entire wrapped model via Validator.ValidateObject.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(ModelItem);
        }			

	}
}
