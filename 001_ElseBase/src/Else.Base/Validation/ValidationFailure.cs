/*
 * Describes one failed check: the object and property it concerns, the message, the attempted
 * value, the kind and an optional ValidationInfo. All of these are fixed at construction; only
 * CategoryDescriptor and the confirmation state can change afterwards. ValidationKey builds a
 * string identity from the instance's identifier and type name, the property name and the message,
 * and PropertyFailureCount and PropertyValidator compare failures by it. A warning whose
 * ValidationInfo carries a Confirmation can be confirmed through Confirmed, which writes into that
 * Confirmation and tells a weakly held IConfirmedChangeTracking listener.
 */
using System;
using System.Linq;
using Else.Base.Model;

namespace Else.Base.Validation
{
    public class ValidationFailure : IValidationKeyProvider
    {
        private CategoryDescriptor categoryDescriptor;
        /// <summary>
        /// Held weakly so this failure does not keep the listener alive.
        /// </summary>
        private WeakReference confirmedChangeTracking;

        private ValidationFailure()
        {
        }

        /// <summary>
        /// The shorter constructors chain to the full one with null for the values they omit, and
        /// with kind Error unless a kind is given.
        /// </summary>
        public ValidationFailure(object instance, string error)
            : this(instance, null, error, null, ValidationKind.Error, null, null) { }

        public ValidationFailure(object instance, string error, ValidationKind kind, ValidationInfo validationInfo)
            : this(instance, null, error, null, kind, validationInfo, null) { }

        public ValidationFailure(object instance, string propertyName, string error)
            : this(instance, propertyName, error, null, ValidationKind.Error, null, null) { }

        public ValidationFailure(object instance, string propertyName, string error, ValidationKind kind, ValidationInfo validationInfo, string collectionPropertyName)
            : this(instance, propertyName, error, null, kind, validationInfo, collectionPropertyName) { }

        public ValidationFailure(object instance, string propertyName, string error, object attemptedValue, ValidationKind kind, ValidationInfo validationInfo, string collectionPropertyName)
        {
            Instance = instance;
            PropertyName = propertyName;
            ErrorMessage = error;
            AttemptedValue = attemptedValue;
            // Kind comes from the argument, not from validationInfo.Kind, so the two can differ.
            // CanConfirm checks only this Kind.
            Kind = kind;
            ValidationInfo = validationInfo;
            CollectionPropertyName = collectionPropertyName;
        }

        public object Instance { get; private set; }
        public string PropertyName { get; private set; }
        public string ErrorMessage { get; private set; }
        public object AttemptedValue { get; private set; }

        public override string ToString()
        {
            return ErrorMessage;
        }

        public ValidationKind Kind { get; private set; }

        public ValidationInfo ValidationInfo { get; private set; }

        public string ValidationKey
        {
            get
            {
                // Only IReportListItem instances contribute an Identifier; any other instance uses
                // 0.
                int ident = this.Instance is IReportListItem ? ((IReportListItem)this.Instance).Identifier : 0;
                string instanceType = this.Instance != null ? this.Instance.GetType().Name : "null";
                string propName = this.PropertyName != null ? this.PropertyName : "";
                string errMsg = this.ErrorMessage != null ? this.ErrorMessage : "";
                
                // Example: a Person instance that is not an IReportListItem, with PropertyName
                // "Name" and message "Required", gives "0:Person:Name:Required". Only the short
                // type name is used, so types with the same name in different namespaces produce
                // matching keys.
                return string.Format("{0}:{1}:{2}:{3}", ident, instanceType, propName, errMsg);
            }
        }

        public string CollectionPropertyName { get; private set; }

        public CategoryDescriptor CategoryDescriptor
        {
            get
            {
                return categoryDescriptor;
            }
            set
            {
                categoryDescriptor = value;
            }
        }

        public bool HasFailures { get { return true; } set { } }

        /// <summary>
        /// Convenience accessor.
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                // Requires kind Warning and a Confirmation on ValidationInfo. An Error failure
                // never qualifies, even with a Confirmation.
                return Kind == ValidationKind.Warning && ValidationInfo != null && ValidationInfo.Confirmation != null;
            }
            set { }
        }

        /// <summary>
        /// Convenience accessor.
        /// </summary>
        public bool IsConfirmed
        {
            get
            {
                // Always false when CanConfirm is false.
                return CanConfirm && ValidationInfo.Confirmation.Confirmed;
            }
            set { }
        }

        /// <summary>
        /// The confirmed state for warnings.
        /// The setter will invoke the listener from IConfirmedChangeTracking, if one is available.
        /// </summary>
        public bool? Confirmed
        {
            get
            {
                if (!CanConfirm)
                {
                    // null marks a failure that cannot be confirmed at all, unlike false, which
                    // means not yet confirmed.
                    return null;
                }
                return ValidationInfo.Confirmation.Confirmed;
            }
            set
            {
                // A null value counts as false. The store and the notification happen only when
                // the stored value actually changes, so setting false on an unconfirmed warning
                // does nothing. The change is visible through every failure that references the
                // same ValidationInfo.
                if (CanConfirm && ValidationInfo.Confirmation.Confirmed != (value.HasValue && value.Value))
                {
                    ValidationInfo.Confirmation.Confirmed = value.HasValue && value.Value;
                    if (this.ConfirmedChangedTracking != null)
                    {
                        this.ConfirmedChangedTracking.OnConfirmedChanged(this, ValidationInfo.Confirmation.Confirmed);
                    }
                }
            }
        }

        public IConfirmedChangeTracking ConfirmedChangedTracking
        {
            get
            {
                // Returns null when no listener was assigned or when the listener has been
                // collected.
                return confirmedChangeTracking == null || !confirmedChangeTracking.IsAlive ? null : confirmedChangeTracking.Target as IConfirmedChangeTracking;
            }
            set
            {
                // Assigning null stores a weak reference to null, so the getter then returns null.
                confirmedChangeTracking = new WeakReference(value);
            }
        }
    }
}
