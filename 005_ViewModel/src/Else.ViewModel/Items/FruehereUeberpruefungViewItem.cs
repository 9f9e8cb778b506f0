using System;
using System.Linq.Expressions;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.ResourceLib;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ViewModel.Framework;

// ReSharper disable once CheckNamespace
namespace Else.ViewModel.Items
{
    /// <summary>
    ///   <para>
    ///     View item 'FruehereUeberpruefung'.
    ///   </para>
    /// </summary>
    // ______________________________________________________________________
    public class FruehereUeberpruefungViewItem : ViewItem<FruehereUeberpruefungItem>
    {
        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for new items.
        /// </summary>
        // ----------------------------------------------------------------------
        public FruehereUeberpruefungViewItem() : base(new FruehereUeberpruefungItem())
        {
            // Both constructors register the dependencies, so new and existing items behave alike.
            AddPropertyDependencies();
        }

        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for existing items.
        /// </summary>
        /// <param name="item">
        ///   Model item.
        /// </param>
        // ----------------------------------------------------------------------
        public FruehereUeberpruefungViewItem(FruehereUeberpruefungItem item) : base(item)
        {
            AddPropertyDependencies();
        }

        // ----------------------------------------------------------------------
        private void AddPropertyDependencies()
        {
            // Datum is the source for both UeberpruefendeStelle and Ueberpruefungsart, each
            // registered with true. Unlike AusbildungViewItem, this class attaches no handler of
            // its own to PropertyChanged.
            AddPropertyDependency(() => Datum, () => UeberpruefendeStelle, true);
            AddPropertyDependency(() => Datum, () => Ueberpruefungsart, true);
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
            // Names are matched exactly and case-sensitively, and null or empty gives false.
            // DatumFormat counts as a model property although no dependency involves it. Keep this
            // list in step with OnValidateModelProperty.
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Datum":
                    case "DatumFormat":
                    case "UeberpruefendeStelle":
                    case "Ueberpruefungsart":
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        ///   The value of 'Datum'
        /// </summary>
        public Date? Datum
        {
            // Without a model item, a placeholder object is locked and null is returned. The other
            // getters follow the same pattern.
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Datum : default(Date?)); } }
            // An unchanged value is neither written nor notified, and without a model item the
            // value is dropped. The notification is raised after the lock is released.
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.Datum, value))) { lock (ModelItem.Lock) { ModelItem.Datum = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'DatumFormat'
        /// </summary>
        public String DatumFormat
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.DatumFormat : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.DatumFormat, value))) { lock (ModelItem.Lock) { ModelItem.DatumFormat = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'UeberpruefendeStelle'
        /// </summary>
        public String UeberpruefendeStelle
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.UeberpruefendeStelle : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.UeberpruefendeStelle, value))) { lock (ModelItem.Lock) { ModelItem.UeberpruefendeStelle = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Ueberpruefungsart'
        /// </summary>
        public String Ueberpruefungsart
        {
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Ueberpruefungsart : default(String)); } }
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Ueberpruefungsart, value))) { lock (ModelItem.Lock) { ModelItem.Ueberpruefungsart = value; } NotifyOfPropertyChange(); } }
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
            // Stays null when no model item is set or the name is not one of the four listed.
            ValidationResult result = null;

            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "Datum":
                    case "DatumFormat":
                    case "UeberpruefendeStelle":
                    case "Ueberpruefungsart":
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
            // ModelItem is passed even when null, since there is no check here as in
            // OnValidateModelProperty.
            return Validator.ValidateObject(ModelItem);
        }
    }
}
