using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Text;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.ResourceLib;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ViewModel.Framework;
using Else.ViewModel;

// ReSharper disable once CheckNamespace
namespace Else.ViewModel.Items
{
    /// <summary>
    ///   <para>
    ///     View item 'Ausbildung'.
    ///   </para>
    ///   <para>
    ///     Display values: 'Ausbildungsdaten'.
    ///   </para>
    /// </summary>
    // ______________________________________________________________________
    public class AusbildungViewItem : ViewItem<AusbildungItem>
    {
        /// <summary>
        /// Set while this item raises the change for Ausbildungsdaten. Self_PropertyChanged returns
        /// early while it is set. That notification comes back into the same handler, which would
        /// otherwise raise another Ausbildungsdaten change without end.
        /// </summary>
        private bool selfNotifying;

        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for new items.
        /// </summary>
        // ----------------------------------------------------------------------
        public AusbildungViewItem() : base(new AusbildungItem())
        {
            // Both constructors register the same dependencies and the same handler, so new and
            // existing items behave alike.
            AddPropertyDependencies();
        }

        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for existing items.
        /// </summary>
        /// <param name="item">
        ///   Model item.
        /// </param>
        // ----------------------------------------------------------------------
        public AusbildungViewItem(AusbildungItem item) : base(item)
        {
            AddPropertyDependencies();
        }

        // ----------------------------------------------------------------------
        private void AddPropertyDependencies()
        {
            // The dependencies form a chain: NichtBeschaeftigung to VonDatum, VonDatum to
            // BisDatum, and BisDatum to NameBezeichnung, Taetigkeit, Staat, Ort and Postleitzahl.
            // Staat to StaatText is the only one registered with true.
            AddPropertyDependency(() => NichtBeschaeftigung, () => VonDatum, false);
            AddPropertyDependency(() => Staat, () => StaatText, true);
            AddPropertyDependency(() => VonDatum, () => BisDatum, false);
            AddPropertyDependency(() => BisDatum, () => NameBezeichnung, false);
            AddPropertyDependency(() => BisDatum, () => Taetigkeit, false);
            AddPropertyDependency(() => BisDatum, () => Staat, false);
            AddPropertyDependency(() => BisDatum, () => Ort, false);
            AddPropertyDependency(() => BisDatum, () => Postleitzahl, false);

            // The item subscribes to its own event, so it can reset the confirmation flags and
            // refresh Ausbildungsdaten after any property change. This includes changes made
            // through the setters below.
            PropertyChanged += Self_PropertyChanged;
        }

        // ----------------------------------------------------------------------
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (selfNotifying)
            {
                return;
            }

            // A changed Postleitzahl clears PlzNotFromListConfirmed, so a postcode confirmed
            // earlier must be confirmed again. The reset is skipped while a dependent-property
            // notification is in progress.
            if (e.PropertyName.Equals(CSUtils.PN(() => Postleitzahl)))
            {
                if ((ModelItem != null) && (!IsDependentPropertyNotifying))
                {
                    ModelItem.PlzNotFromListConfirmed.Confirmed = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => Ort)))
            {
                // A changed Ort clears CityNotFromListConfirmed. Unlike Postleitzahl, this happens
                // whether or not a dependent-property notification is in progress.
                if (ModelItem != null)
                {
                    ModelItem.CityNotFromListConfirmed.Confirmed = false;
                }
            }

            // This is not an else branch, so the check runs independently of the Postleitzahl and
            // Ort checks above.
            if (e.PropertyName.Equals(CSUtils.PN(() => NichtBeschaeftigung)))
            {
                if (ModelItem != null)
                {
                    // Checking NichtBeschaeftigung fills NameBezeichnung with the resource text.
                    // Clearing it sets NameBezeichnung to empty and discards whatever was entered
                    // there. The assignment raises its own change, which re-enters this handler
                    // and refreshes Ausbildungsdaten.
                    NameBezeichnung = NichtBeschaeftigung
                                      ? Else.ResourceLib.Properties.Resources.const_nicht_beschaeftigt
                                      : String.Empty;
                }
            }

            // VonDatum and BisDatum are not part of Ausbildungsdaten, so their changes do not
            // refresh it. Every other property change does, including Taetigkeit and
            // NichtBeschaeftigung.
            if (!(e.PropertyName.Equals(CSUtils.PN(() => VonDatum)) ||
                  e.PropertyName.Equals(CSUtils.PN(() => BisDatum)))
               )
            {
                try
                {
                    selfNotifying = true;

                    NotifyOfPropertyChange(() => Ausbildungsdaten);
                }
                finally
                {
                    // The finally block resets the flag even if a handler of the Ausbildungsdaten
                    // notification throws. Otherwise every later change would be ignored by this
                    // handler.
                    selfNotifying = false;
                }
            }
        }


        /// <summary>
        ///   <para>
        ///     Formatted beschäftigung data
        ///   </para>
        ///   <para>
        ///     (including: Name, Strasse, Hausnummer,
        ///     Postleitzahl, Ort, Staat).
        ///   </para>
        /// </summary>
        public String Ausbildungsdaten
        {
            get
            {
                // Only non-empty parts are added, and a separator is written only when something
                // precedes it, so the text never starts with a separator. Example: NameBezeichnung
                // "Schule", no Strasse, Hausnummer "5", Postleitzahl "12345", Ort "Stadt" and
                // StaatText "X" give "Schule, 5, 12345 Stadt, X". With Strasse "Weg" the result is
                // "Schule, Weg 5, 12345 Stadt, X". If all parts are empty, the result is an empty
                // string.
                StringBuilder sbAusbildungsdaten = new StringBuilder();

                if (!String.IsNullOrEmpty(NameBezeichnung))
                {
                    sbAusbildungsdaten.Append(NameBezeichnung);
                }

                if (!String.IsNullOrEmpty(Strasse))
                {
                    if (sbAusbildungsdaten.Length > 0)
                    {
                        sbAusbildungsdaten.Append(", ");
                    }

                    sbAusbildungsdaten.Append(Strasse);
                }

                if (!String.IsNullOrEmpty(Hausnummer))
                {
                    if (sbAusbildungsdaten.Length > 0)
                    {
                        // Hausnummer follows Strasse after a space. Without a Strasse it becomes
                        // its own comma-separated part.
                        sbAusbildungsdaten.Append(
                            String.IsNullOrEmpty(Strasse) ? ", " : " "
                        );
                    }

                    sbAusbildungsdaten.Append(Hausnummer);
                }

                if (!String.IsNullOrEmpty(Postleitzahl))
                {
                    if (sbAusbildungsdaten.Length > 0)
                    {
                        sbAusbildungsdaten.Append(", ");
                    }

                    sbAusbildungsdaten.Append(Postleitzahl);
                }

                if (!String.IsNullOrEmpty(Ort))
                {
                    if (sbAusbildungsdaten.Length > 0)
                    {
                        // Ort follows Postleitzahl after a space. Without a Postleitzahl it
                        // becomes its own comma-separated part.
                        sbAusbildungsdaten.Append(
                            String.IsNullOrEmpty(Postleitzahl) ? ", " : " "
                        );
                    }

                    sbAusbildungsdaten.Append(Ort);
                }

                // The display uses StaatText, not Staat.
                if (!String.IsNullOrEmpty(StaatText))
                {
                    if (sbAusbildungsdaten.Length > 0)
                    {
                        sbAusbildungsdaten.Append(", ");
                    }

                    sbAusbildungsdaten.Append(StaatText);
                }

                return sbAusbildungsdaten.ToString();
            }
        }


        /// <summary>
        ///   <para>
        ///     See whether property 'propertyName' is [ModelProperty] attributed
        ///     and thus can be validated.
        ///   </para>
        /// </summary>
        /// <param name="propertyName">
        ///   The name of the property to check.
        /// </param>
        /// <returns>
        ///   <para>
        ///     True:  Property with this name is [ModelProperty] attributed and can be validated.
        ///   </para>
        ///   <para>
        ///     False: No such property.
        ///   </para>
        /// </returns>
        // ----------------------------------------------------------------------
        public static Boolean IsModelProperty(String propertyName)
        {
            // Names are matched exactly and case-sensitively, and null or empty gives false. This
            // list must match the cases in OnValidateModelProperty. Ausbildungsdaten is not
            // listed, so it is never validated.
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "VonDatum":
                    case "BisDatum":
                    case "NameBezeichnung":
                    case "Strasse":
                    case "Hausnummer":
                    case "Postleitzahl":
                    case "Ort":
                    case "Staat":
                    case "StaatText":
                    case "Taetigkeit":
                    case "NichtBeschaeftigung":
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        ///   The value of 'VonDatum'
        /// </summary>
        public YearMonth? VonDatum
        {
            // lock needs a non-null object, so a placeholder is locked when no model item is set,
            // and the getter then returns null. Every property below follows the same pattern,
            // with false or the type default as the fallback.
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.VonDatum : default(YearMonth?)); } }
            // An equal value is not written and raises no change, so the dependency chain and
            // Self_PropertyChanged do not fire on no-op assignments. Without a model item the
            // value is dropped. The notification is raised after the lock is released.
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.VonDatum, value))) { lock (ModelItem.Lock) { ModelItem.VonDatum = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'BisDatum'
        /// </summary>
        public YearMonth? BisDatum
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.BisDatum : default(YearMonth?)); } }
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.BisDatum, value))) { lock (ModelItem.Lock) { ModelItem.BisDatum = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'NameBezeichnung'
        /// </summary>
        public String NameBezeichnung
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.NameBezeichnung : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.NameBezeichnung, value))) { lock (ModelItem.Lock) { ModelItem.NameBezeichnung = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Strasse'
        /// </summary>
        public String Strasse
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Strasse : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Strasse, value))) { lock (ModelItem.Lock) { ModelItem.Strasse = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Hausnummer'
        /// </summary>
        public String Hausnummer
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Hausnummer : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Hausnummer, value))) { lock (ModelItem.Lock) { ModelItem.Hausnummer = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Postleitzahl'
        /// </summary>
        public String Postleitzahl
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Postleitzahl : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Postleitzahl, value))) { lock (ModelItem.Lock) { ModelItem.Postleitzahl = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Ort'
        /// </summary>
        public String Ort
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Ort : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Ort, value))) { lock (ModelItem.Lock) { ModelItem.Ort = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Staat'
        /// </summary>
        public MDState Staat
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Staat : default(MDState)); } }
            set { if ((ModelItem != null) && (!MDState.Equals(ModelItem.Staat, value))) { lock (ModelItem.Lock) { ModelItem.Staat = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'StaatText'
        /// </summary>
        public String StaatText
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.StaatText : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.StaatText, value))) { lock (ModelItem.Lock) { ModelItem.StaatText = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Taetigkeit'
        /// </summary>
        public String Taetigkeit
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Taetigkeit : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Taetigkeit, value))) { lock (ModelItem.Lock) { ModelItem.Taetigkeit = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'NichtBeschaeftigung'
        /// </summary>
        public Boolean NichtBeschaeftigung
        {
            // Returns false when no model item is set.
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) && ModelItem.NichtBeschaeftigung); } }
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.NichtBeschaeftigung, value))) { lock (ModelItem.Lock) { ModelItem.NichtBeschaeftigung = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   <para>
        ///     The ViewItems's implementation of <see cref="ViewItem&lt;TModel&gt;.OnValidateModelProperty(string)"/>.
        ///   </para>
        ///   <para>
        ///     Forwards the call to the model item's Validator method for interactive
        ///     property validation. In case the ModelItem was not set, returns
        ///     <see langword="null"/> result.
        ///   </para>
        /// </summary>
        /// <param name="propertyName">
        ///   The name of the property to check.
        /// </param>
        /// <returns>
        ///   Validation result if
        ///   <list type="bullet">
        ///     <item>
        ///       <para>
        ///         The model item is set and
        ///       </para>
        ///     </item>
        ///     <item>
        ///       <para>
        ///         the property name is associated with a element validating attribute.
        ///       </para>
        ///     </item>
        ///   </list>
        ///   Otherwise returns <see langword="null"/>.
        /// </returns>
        // ----------------------------------------------------------------------
        protected override ValidationResult OnValidateModelProperty(String propertyName)
        {
            // Stays null when no model item is set or the name is not one of the listed
            // properties.
            ValidationResult result = null;

            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "VonDatum":
                    case "BisDatum":
                    case "NameBezeichnung":
                    case "Strasse":
                    case "Hausnummer":
                    case "Postleitzahl":
                    case "Ort":
                    case "Staat":
                    case "StaatText":
                    case "Taetigkeit":
                    case "NichtBeschaeftigung":
                        // Only the listed names reach the validator, and this list must stay equal
                        // to the one in IsModelProperty.
                        result = Validator.ValidateProperty(ModelItem, propertyName);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        ///   <para>
        ///     The ViewItems's implementation of <see cref="ViewItem&lt;TModel&gt;.OnValidateModel()"/>.
        ///   </para>
        ///   <para>
        ///     Forwards the call to the model item's Validator method for interactive
        ///     object validation.
        ///   </para>
        /// </summary>
        /// <returns>
        ///   Validation result.
        /// </returns>
        // ----------------------------------------------------------------------
        protected override ValidationResult OnValidateModel()
        {
            // ModelItem is passed as is, without the null check used in OnValidateModelProperty.
            return Validator.ValidateObject(ModelItem);
        }
    }
}
