/*
 * Validates a training-history model: the school-leaving month is required and may not precede the
 * birth month taken from the parent document, and gaps listed in the model's Luecken fail a rule
 * whose failures carry state built from AusbildungslueckenConfirmed. The gap rule also writes the
 * current gaps into the document's supplementary data on each run. Both entry points hold the
 * model's Lock during base validation.
 */
using Else.Base;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using FluentValidation;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Else.Validation.Validators
{
    /// <summary>
    /// MEF export; the metadata lets a composition container pick this validator by the model type
    /// it handles.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(AusbildungModel))]
    [ExportMetadata("ValidatorType", typeof(AusbildungModelValidator))]
    public class AusbildungModelValidator : FluentAbstractValidatorEx<AusbildungModel>
    {
        public AusbildungModelValidator()
        {
            DefaultValidatorOptions.WithMessage(RuleFor(x => x.Schulentlassung)
                .NotNull().Must(NotOlderThanBirthday), Resources.validation_Angabe_liegt_vor_Datum);

            DefaultValidatorOptions.WithState(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Ausbildungen)
                .Must(CompletelyDocumented), Resources.validation_fehlende_Zeiten_bei_Ausbildungen), x => ValidationInfo.Warning(x.AusbildungslueckenConfirmed));
        }

        public override FluentValidation.Results.ValidationResult Validate(FluentValidation.ValidationContext<AusbildungModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(FluentValidation.ValidationContext<AusbildungModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Compares at month precision: the birthday is cut to its YearMonth, so a leaving month
        /// equal to the birth month passes and only an earlier month fails. A null value or an
        /// unknown birthday passes here, and NotNull reports the missing value. On failure the full
        /// birthday is supplied as MinDate for the message.
        /// </summary>
        private bool NotOlderThanBirthday(AusbildungModel instance, YearMonth? value, ValidationContext<AusbildungModel> context)
        {
            if (value != null)
            {
                Date? gebdat = DocumentModel.GetGeburtstag(instance.ParentModel);
                if (gebdat != null)
                {
                    YearMonth ymGebdat = new YearMonth(gebdat.Value);
                    if (value.Value < ymGebdat)
                    {
                        context.MessageFormatter.AppendArgument("MinDate", gebdat.Value.ToShortString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails only when a leaving month is set, there are no training items, and that month lies
        /// before the document's current month; every other case passes.
        /// </summary>
        private bool MandatoryIfPast(AusbildungModel instance, List<AusbildungItem> value, ValidationContext<AusbildungModel> context)
        {
            if (instance.Schulentlassung != null)
            {
                if ((value == null) || (value.Count == 0))
                {
                    YearMonth ymHeute = new YearMonth(DocumentModel.GetDocumentHeute(instance.ParentModel));
                    if (instance.Schulentlassung.Value < ymHeute)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gaps come from the model's Luecken, not from the list passed in. Whatever the outcome,
        /// those gaps, null or empty included, are copied into the supplementary data so it matches
        /// this run; on failure DocID and the formatted ranges feed the message.
        /// </summary>
        private bool CompletelyDocumented(AusbildungModel instance, List<AusbildungItem> value, ValidationContext<AusbildungModel> context)
        {
            YearMonthRanges luecken = instance.Luecken;

            bool ok = true;

            if ((luecken != null) && (luecken.Count > 0))
            {
                context.MessageFormatter.AppendArgument("DocID", instance.DocumentId);
                context.MessageFormatter.AppendArgument("Ranges", luecken.ToString());
                ok = false;
            }

            // ErgänzendeAngaben
            DocumentModel.ApplyToErgaenzendeAngaben(instance, ea => { ea.AusbildungsLuecken = luecken; });

            return ok;
        }
    }
}
