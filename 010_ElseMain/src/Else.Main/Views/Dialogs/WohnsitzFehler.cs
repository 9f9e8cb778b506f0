/*
 * Holds one residence-validation finding for the error dialog: its kind, sort key, location,
 * message and details, plus up to three jump targets, each with a button caption and tooltip. The
 * dialog reads these values for display, and when the user picks a jump button it stores the
 * chosen target through SetResultErrorTarget. The caller then reads that choice from
 * ResultErrorTarget.
 */
using System.Collections.Generic;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.WohnsitzRechner;

namespace Else.Main.Views.Dialogs
{
    public class WohnsitzFehler
    {
        /// <summary>
        /// Every value is stored as given, with no null or range checks. ResultErrorTarget always
        /// starts as WohnsitzTargetType.Undefined until a jump button records a choice.
        /// </summary>
        public WohnsitzFehler( ValidationKind validationKind, IFailureInfoProvider failureInfoProvider,
            WohnsitzTargetType errorTarget, string buttonCaption, string buttonTooltip,
            WohnsitzTargetType errorTarget2, string buttonCaption2, string buttonTooltip2,
            WohnsitzTargetType errorTarget3, string buttonCaption3, string buttonTooltip3,
            string sortKey, string errorLocation, string errorMessage, List<ErgaenzendeAngabenItem> errorDetails
            )
        {
            this.ValidationKind = validationKind;
            this.FailureInfoProvider = failureInfoProvider;
            this.ErrorTarget = errorTarget;
            this.ButtonCaption = buttonCaption;
            this.ButtonTooltip = buttonTooltip;
            this.ErrorTarget2 = errorTarget2;
            this.ButtonCaption2 = buttonCaption2;
            this.ButtonTooltip2 = buttonTooltip2;
            this.ErrorTarget3 = errorTarget3;
            this.ButtonCaption3 = buttonCaption3;
            this.ButtonTooltip3 = buttonTooltip3;
            this.SortKey = sortKey;
            this.ErrorLocation = errorLocation;
            this.ErrorMessage = errorMessage;
            this.ErrorDetails = errorDetails;
            this.ResultErrorTarget = WohnsitzTargetType.Undefined;
        }

        /// <summary>
        /// This is the only way to change the result after construction. The dialog calls it with
        /// ErrorTarget, ErrorTarget2 or ErrorTarget3, depending on which jump button was pressed.
        /// </summary>
        public void SetResultErrorTarget( WohnsitzTargetType resultErrorTarget )
        {
            this.ResultErrorTarget = resultErrorTarget;
        }

        public ValidationKind ValidationKind { get; private set; }
        public IFailureInfoProvider FailureInfoProvider { get; private set; }
        public WohnsitzTargetType ErrorTarget { get; private set; }
        public string ButtonCaption { get; private set; }
        public string ButtonTooltip { get; private set; }
        public WohnsitzTargetType ErrorTarget2 { get; private set; }
        public string ButtonCaption2 { get; private set; }
        public string ButtonTooltip2 { get; private set; }
        public WohnsitzTargetType ErrorTarget3 { get; private set; }
        public string ButtonCaption3 { get; private set; }
        public string ButtonTooltip3 { get; private set; }
        public string SortKey { get; private set; }
        public string ErrorLocation { get; private set; }
        public string ErrorMessage { get; private set; }
        public List<ErgaenzendeAngabenItem> ErrorDetails { get; private set; }
        public WohnsitzTargetType ResultErrorTarget { get; private set; }
        /// <summary>
        /// Joins the three text fields with "|", so sort key "A", location "B" and message "C" give
        /// "A|B|C". Null parts become empty text, so null, "B", "C" gives "|B|C".
        /// </summary>
        public string Hash => SortKey + "|" + ErrorLocation + "|" + ErrorMessage;

    }
}
