/*
 * Holds one process-wide IValidationResultOrderProvider through a weak reference, so registering a
 * provider does not keep it alive. The getter returns null once the provider is unset or
 * collected, and assigning null clears it.
 */
using System;
using Else.Base.Utils;

namespace Else.Base.Validation
{
    public static class ValidationResultOrderUtils
    {
        private static System.WeakReference<IValidationResultOrderProvider> _validationResultOrderProvider;

        public static IValidationResultOrderProvider ValidationResultOrderProvider
        {
            get
            {
                IValidationResultOrderProvider target = null;
                if (_validationResultOrderProvider != null)
                {
                    _validationResultOrderProvider.TryGetTarget(out target);
                }

                return target;
            }
            set
            {
                _validationResultOrderProvider = value != null ? new System.WeakReference<IValidationResultOrderProvider>(value) : null;
            }
        }
    }

}
