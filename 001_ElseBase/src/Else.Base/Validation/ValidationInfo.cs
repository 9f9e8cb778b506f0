/*
 * Carries a failure's kind, an optional Confirmation, an arbitrary failure payload and a
 * HideInTree flag. Warning and Error are shorthand factories for the two kinds.
 * GetCustomStateFailureInfo turns an untyped custom state object into a kind and an optional info.
 */
namespace Else.Base.Validation
{
    public class ValidationInfo
    {
        public ValidationInfo(ValidationKind kind, Confirmation conf, object failureInfo, bool hideInTree = false)
        {
            Kind = kind;
            Confirmation = conf;
            FailureInfo = failureInfo;
            HideInTree = hideInTree;
        }

        /// <summary>
        /// Kind is the only member that can be set after construction.
        /// </summary>
        public ValidationKind Kind { get; set; }

        public Confirmation Confirmation { get; private set; }

        public object FailureInfo { get; private set; }

        public bool HideInTree { get; private set; }

        public static ValidationInfo Warning(Confirmation conf = null, object failureInfo = null, bool hideInTree = false)
        {
            return new ValidationInfo(ValidationKind.Warning, conf, failureInfo, hideInTree);
        }

        public static ValidationInfo Error(Confirmation conf = null, object failureInfo = null, bool hideInTree = false)
        {
            return new ValidationInfo(ValidationKind.Error, conf, failureInfo, hideInTree);
        }

        public static void GetCustomStateFailureInfo(object customState, out ValidationKind validationKind, out ValidationInfo validationInfo)
        {
            // The defaults are Error with no info. A ValidationInfo supplies both values, a bare
            // ValidationKind supplies only the kind, and any other value, including null, keeps
            // the defaults.
            validationKind = ValidationKind.Error;
            validationInfo = null;

            if (customState is ValidationInfo)
            {
                validationInfo = (ValidationInfo)customState;
                validationKind = ((ValidationInfo)customState).Kind;
            }
            else if (customState is ValidationKind)
            {
                validationKind = (ValidationKind)customState;
            }
        }

        public override string ToString()
        {
            // Example: Warning with a Confirmation described as "Please check" gives "Warning -
            // 'Please check'". Without a description, the quotes are empty.
            return string.Format("{0} - '{1}'",
                Kind,
                Confirmation != null && Confirmation.Description != null ? Confirmation.Description : "");
        }
    }
}
