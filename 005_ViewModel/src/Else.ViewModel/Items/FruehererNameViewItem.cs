using System;
using System.Linq.Expressions;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.ResourceLib;
using Else.Model.Items;
using Else.Model.Types;
using Else.Model.MasterData;
using Else.ViewModel.Framework;

// ReSharper disable once CheckNamespace
namespace Else.ViewModel.Items
{
    /// <summary>
    ///   <para>
    ///     View item 'FruehererName'.
    ///   </para>
    /// </summary>
    // ______________________________________________________________________
    public class FruehererNameViewItem : ViewItem<FruehererNameItem>
    {
        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for new items.
        /// </summary>
        // ----------------------------------------------------------------------
        public FruehererNameViewItem() : base(new FruehererNameItem())
        {
        }

        /// <summary>
        ///   Create this <see cref="ViewItem"/> overload for existing items.
        /// </summary>
        /// <param name="item">
        ///   Model item.
        /// </param>
        // ----------------------------------------------------------------------
        public FruehererNameViewItem(FruehererNameItem item) : base(item)
        {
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
            // list must match the cases in OnValidateModelProperty.
            if (!String.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Name":
                    case "DoktorTitel":
                    case "Namensart":
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        ///   The value of 'Name'
        /// </summary>
        public String Name
        {
            // Without a model item, a placeholder object is locked and null is returned.
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Name : default(String)); } }
            // An unchanged value is neither written nor notified, and without a model item the
            // value is dropped. The other setters follow the same rule.
            set { if ((ModelItem != null) && (!String.Equals(ModelItem.Name, value))) { lock (ModelItem.Lock) { ModelItem.Name = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'DoktorTitel'
        /// </summary>
        public Boolean DoktorTitel
        {
            // Returns false when no model item is set.
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) && ModelItem.DoktorTitel); } }
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.DoktorTitel, value))) { lock (ModelItem.Lock) { ModelItem.DoktorTitel = value; } NotifyOfPropertyChange(); } }
        }


        /// <summary>
        ///   The value of 'Namensart'
        /// </summary>
        public NameKind Namensart
        {
            // Without a model item the getter returns default(NameKind).
            get { lock ((ModelItem != null) ? ModelItem.Lock : "") { return ((ModelItem != null) ? ModelItem.Namensart : default(NameKind)); } }
            set { if ((ModelItem != null) && (!Object.Equals(ModelItem.Namensart, value))) { lock (ModelItem.Lock) { ModelItem.Namensart = value; } NotifyOfPropertyChange(); } }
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
            // Stays null when no model item is set or the name is not Name, DoktorTitel or
            // Namensart.
            ValidationResult result = null;

            if (ModelItem != null)
            {
                switch (propertyName)
                {
                    case "Name":
                    case "DoktorTitel":
                    case "Namensart":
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
            // ModelItem is passed even when null, unlike in OnValidateModelProperty.
            return Validator.ValidateObject(ModelItem);
        }
    }
}
