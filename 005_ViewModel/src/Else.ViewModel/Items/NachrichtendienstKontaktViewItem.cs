/*
 * Wraps a NachrichtendienstKontaktItem model object for data binding: six string or Date?
 * properties read and write the matching model fields under the model's Lock, and raise
 * PropertyChanged only when a value actually changes. Both constructors register property pairs
 * with the base class and subscribe the instance to its own PropertyChanged, so either constructor
 * leaves the same wiring in place. IsModelProperty and OnValidateModelProperty use the same six
 * names. Validation of one name, or of the whole object, is passed to Validator together with the
 * wrapped model.
 */
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Types;
using Else.ViewModel.Framework;

using Caliburn.Micro;

using static Else.Base.Utils.CSUtils;

namespace Else.ViewModel.Items
{
    public class NachrichtendienstKontaktViewItem: ViewItem<Model.Items.NachrichtendienstKontaktItem>
    {
        /// <summary>
        /// Creates a fresh model item, so the view item can be used without an existing one.
        /// </summary>
        public NachrichtendienstKontaktViewItem() : base(new Model.Items.NachrichtendienstKontaktItem())
        {            
            AddPropertyDependencies();
        }

        public NachrichtendienstKontaktViewItem(Model.Items.NachrichtendienstKontaktItem item): base (item)
        {
            AddPropertyDependencies();
        }

        /// <summary>
        /// Passes each date and its format string, and the start and end dates, to the base class's
        /// AddPropertyDependency. The generic arguments give the types of the first and second
        /// property. Each constructor calls this once per instance.
        /// </summary>
        private void AddPropertyDependencies()
        {                                    
            AddPropertyDependency<string, Date?>(() => VonDatumFormat, () => VonDatum);
            AddPropertyDependency<string, Date?>(() => BisDatumFormat, () => BisDatum);
            AddPropertyDependency<Date?, Date?>(() => VonDatum, () => BisDatum);            
            // The handler is attached once per instance because each constructor calls this method
            // once.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Guard flag for Self_PropertyChanged: while it is true, the handler returns at once.
        /// </summary>
        bool selfNotifying;
        private void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (selfNotifying)
            {
                return;
            }

            // Only names other than VonDatum and BisDatum enter the block; e.PropertyName is
            // compared with the string that PN returns for each property.
            if (!e.PropertyName.Equals(PN(() => VonDatum)) && !e.PropertyName.Equals(PN(() => BisDatum)))
            {
                try
                {
                    selfNotifying = true;
                }
                finally
                {
                    selfNotifying = false;
                }
            }
        }

        // <summary>
        // Prüft die angegebene Eigenschaft, ob eine ModelItem-Property ist.
        // </summary>
        // <param name="propertyName">Der Name der zu prüfenden Eigenschaft</param>
        // <returns>True, wenn der Name einer ModelProperty entspricht, sonst False</returns>
        public static bool IsModelProperty(string propertyName)
        {
            // Null or empty names return false. The switch compares exactly and case-sensitively,
            // so "VonDatum" returns true while "vonDatum" or "Von Datum" return false.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {                        
                    case "Bezeichnung": return true;
                    case "VonDatum": return true;
                    case "VonDatumFormat": return true;
                    case "BisDatum": return true;
                    case "BisDatumFormat": return true;
                    case "Kontaktart": return true;
                }
            }
            return false;
        }


		/// <summary>
		/// Reads and writes the model's Bezeichnung under ModelItem.Lock. Without a model, the
		/// getter returns null and the setter does nothing.
		/// </summary>
		public string Bezeichnung
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Bezeichnung;
					}
				}
				return default;
			}
			set
			{
				// The comparison runs before the lock is taken. Assigning the value already held
				// changes nothing and raises no notification.
				if (ModelItem != null && !string.Equals(ModelItem.Bezeichnung, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Bezeichnung = value;
					}
					// Raised after the lock block ends, so handlers run without this setter
					// holding the lock.
					NotifyOfPropertyChange(nameof(Bezeichnung));					
				}
			}
		}

        /// <summary>
        /// Start date, nullable; without a model it reads as null. It is paired with VonDatumFormat
        /// and with BisDatum in AddPropertyDependencies.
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
                // object.Equals treats two nulls as equal and otherwise defers to Date's Equals,
                // so re-assigning an equal date raises no notification.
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
		/// Format string stored beside VonDatum in the model. It reads as null without a model.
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
        /// End date, with the same pattern as VonDatum. It is paired with BisDatumFormat and
        /// VonDatum.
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
		/// Format string stored beside BisDatum. The setter skips the write and the notification
		/// when string.Equals finds no change.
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
		/// Plain string forwarded to the model's Kontaktart under ModelItem.Lock; null without a
		/// model.
		/// </summary>
		public string Kontaktart
		{
			get
			{
				if (ModelItem != null)
				{
					lock (ModelItem.Lock)
					{
						return ModelItem.Kontaktart;
					}
				}
				return default;
			}
			set
			{
				if (ModelItem != null && !string.Equals(ModelItem.Kontaktart, value))
				{
					lock (ModelItem.Lock)
					{
						ModelItem.Kontaktart = value;
					}
					NotifyOfPropertyChange(nameof(Kontaktart));					
				}
			}
		}


        /// <summary>
        /// Only the six model property names are passed to Validator.ValidateProperty with the
        /// wrapped model. Any other name, a null name or a missing model returns the default
        /// ValidationResult. A new property needs to be added to this switch and to IsModelProperty
        /// alike.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = default;
            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "Bezeichnung":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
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
                    case "Kontaktart":
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Validates the whole wrapped model through Validator.ValidateObject, without the per-name
        /// filter used above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(ModelItem);
        }			

	}
}
