/*
 * Wraps an ErgaenzendeAngabenItem model object for data binding. Each model-backed property reads
 * and writes the matching model member while holding ModelItem.Lock. A setter raises a change
 * notification only when the value really differs. With a null ModelItem, getters return null,
 * false or 0 and setters do nothing. Validation of a single property or of the whole object is
 * passed to the shared Validator for the model type, and the static IsModelProperty names exactly
 * the properties that are stored in the model.
 */
using Else.Base.Validation;
using Else.ViewModel.Framework;
using Else.ViewModel.Navigator;
using System.Collections.Generic;
using System;
using Else.Model.Items;
using Else.Model.Interfaces;

namespace Else.ViewModel.Items
{
    public class ErgaenzendeAngabenViewItem : ViewItem<ErgaenzendeAngabenItem>
    {
        /// <summary>
        /// Upper limit of 2500 characters for Bemerkung, published as a constant for other code to
        /// read.
        /// </summary>
        public const int MaxLengthBemerkung = 2500;

        #region Konstruktoren

        /// <summary>
        /// Starts from a new, empty model item, so an instance built this way always has a
        /// ModelItem.
        /// </summary>
        public ErgaenzendeAngabenViewItem() :
            this(new ErgaenzendeAngabenItem())
        {
        }

        public ErgaenzendeAngabenViewItem(string nummer, string bemerkung, bool generiert) :
            this(new ErgaenzendeAngabenItem())
        {
            // The values go through the property setters. Each is stored under the model lock and
            // notified only when it differs from the fresh item's default.
            Nummer = nummer;
            Bemerkung = bemerkung;
            Generiert = generiert;
        }

        public ErgaenzendeAngabenViewItem(ErgaenzendeAngabenItem item) :
            base(item)
        {
            // Registers NachbearbeitungErforderlich with the base class as depending on Bemerkung
            // and, in the next line, on Nummer, so the dependency handling of ViewItem connects
            // the flag to both texts.
            AddPropertyDependency<bool, string>(() => NachbearbeitungErforderlich, () => Bemerkung, false);
            AddPropertyDependency<bool, string>(() => NachbearbeitungErforderlich, () => Nummer, false);
        }

        #endregion

        /// <summary>
        /// Unlike the other getters this one takes no lock, and it returns an empty string rather
        /// than null when there is no model.
        /// </summary>
        public string SortNummer
        {
            get
            {
                if (ModelItem == null)
                    return "";

                return ModelItem.SortNummer;
            }
        }

        /// <summary>
        /// Picks the list of referable navigator numbers from NavigatorFactory: the MAD list when
        /// the model is flagged as an MAD entry, otherwise the ordinary list, which is also used
        /// when ModelItem is null.
        /// </summary>
        public IEnumerable<string> NavigatorNumbers
        {
            get
            {
                bool istMADErgaenzendeAngabe = false;
                if (ModelItem != null)
                    istMADErgaenzendeAngabe = ModelItem.IsMADErgaenzendeAngabe;

                return istMADErgaenzendeAngabe ? NavigatorFactory.ReferableMADNavigatorNumbers : NavigatorFactory.ReferableNavigatorNumbers;
            }
        }

        /// <summary>
        /// The switch is case-sensitive, so only these six exact names give true. Null, empty or
        /// other names such as "SortNummer" give false. The same six names appear in
        /// OnValidateModelProperty, so a new model property has to be added to both.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Nummer":
                    case "Suffix":
                    case "Bemerkung":
                    case "NachbearbeitungErforderlich":
                    case "Generiert":
                    case "SubNummer":
                        return true;
                }
            }
            return false;
        }

        #region Properties

        #region Nummer

        /// <summary>
        /// Getter and setter both hold ModelItem.Lock around the model access. The setter first
        /// compares with String.Equals, so assigning the same text, or null over null, raises no
        /// notification. The remaining properties below follow the same pattern.
        /// </summary>
        public String Nummer
        {
            get
            {
                if (ModelItem == null)
                    return null;

                lock (ModelItem.Lock)
                    return ModelItem.Nummer;
            }
            set
            {
                if (ModelItem != null && !String.Equals(ModelItem.Nummer, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.Nummer = value;

                    // The notification is raised after the lock is released, so change handlers
                    // run without holding ModelItem.Lock.
                    NotifyOfPropertyChange("Nummer");
                }
            }
        }

        #endregion

        #region Suffix

        public String Suffix
        {
            get
            {
                if (ModelItem == null)
                    return null;

                lock (ModelItem.Lock)
                    return ModelItem.Suffix;
            }
            set
            {
                if (ModelItem != null && !String.Equals(ModelItem.Suffix, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.Suffix = value;

                    NotifyOfPropertyChange("Suffix");
                }
            }
        }

        #endregion

        #region Bemerkung

        public String Bemerkung
        {
            get
            {
                if (ModelItem == null)
                    return null;

                lock (ModelItem.Lock)
                    return ModelItem.Bemerkung;
            }
            set
            {
                if (ModelItem != null && !String.Equals(ModelItem.Bemerkung, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.Bemerkung = value;

                    NotifyOfPropertyChange("Bemerkung");
                }
            }
        }

        #endregion

        #region NachbearbeitungErforderlich

        public bool NachbearbeitungErforderlich
        {
            get
            {
                if (ModelItem == null)
                    return false;

                lock (ModelItem.Lock)
                    return ModelItem.NachbearbeitungErforderlich;
            }
            set
            {
                // Object.Equals compares the boxed booleans by value, so setting the current value
                // again raises nothing.
                if (ModelItem != null && !Object.Equals(ModelItem.NachbearbeitungErforderlich, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.NachbearbeitungErforderlich = value;

                    NotifyOfPropertyChange("NachbearbeitungErforderlich");
                }
            }
        }

        #endregion

        #region Generiert

        public bool Generiert
        {
            get
            {
                if (ModelItem == null)
                    return false;

                lock (ModelItem.Lock)
                    return ModelItem.Generiert;
            }
            set
            {
                if (ModelItem != null && !Object.Equals(ModelItem.Generiert, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.Generiert = value;

                    NotifyOfPropertyChange("Generiert");
                }
            }
        }

        #endregion

        #region SubNummer

        public Int32 SubNummer
        {
            get
            {
                // With no model the number reads as 0.
                if (ModelItem == null)
                    return 0;

                lock (ModelItem.Lock)
                    return ModelItem.SubNummer;
            }
            set
            {
                if (ModelItem != null && !Object.Equals(ModelItem.SubNummer, value))
                {
                    lock (ModelItem.Lock)
                        ModelItem.SubNummer = value;

                    NotifyOfPropertyChange("SubNummer");
                }
            }
        }

        #endregion

        #endregion

        #region Validierung

        protected override Else.Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Stays null for unknown property names, and for any name when ModelItem is null.
            ValidationResult valResult = null;
            
            if (ModelItem != null)
            {
                // Every model-backed name gets the same call to ValidateProperty, with the name
                // passed through unchanged.
                switch (propertyName)
                {
                    case "Bemerkung":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    case "NachbearbeitungErforderlich":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    case "Nummer":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    case "Suffix":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    case "Generiert":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    case "SubNummer":
                        valResult = Validator.ValidateProperty<ErgaenzendeAngabenItem>(ModelItem, propertyName);
                        break;
                    default:
                        break;
                }
            }

            return valResult;
        }

        protected override Else.Base.Validation.ValidationResult OnValidateModel()
        {
            // Validates the whole model object in one call and returns the Validator's result as
            // it is.
            ValidationResult valResult = Validator.ValidateObject<ErgaenzendeAngabenItem>(ModelItem);
            
            return valResult;
        }

        #endregion
    }
}
