/*
 * Defines the validation rules for a contact entry that has a name, a contact type and a date
 * range. The name must be 1 to 50 characters and the type 1 to 100, and both dates are required.
 * The end date may not fall before the start date. The class is exported through MEF as an
 * IValidator, and its metadata pairs the model type with the validator type so a composition
 * container can find it. Each validation runs while holding the instance's Lock object.
 */
namespace Else.Validation.Validators
{
    using System.ComponentModel.Composition;
    using Base.Types;
    using Model.Interfaces;
    using Model.Items;
    using Model.Types;
    using ResourceLib.Properties;
    using FluentValidation;
    using FluentValidation.Results;

    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(NachrichtendienstKontaktItem))]
    [ExportMetadata("ValidatorType", typeof(NachrichtendienstKontaktItemValidator))]
    public class NachrichtendienstKontaktItemValidator : FluentAbstractValidatorEx<NachrichtendienstKontaktItem>
    {
        public NachrichtendienstKontaktItemValidator()
        {
            RuleFor(x => x.Bezeichnung)
                .NotEmpty()
                .Length(1, 50)
                .WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.VonDatum).NotNull();
            RuleFor(x => x.BisDatum).NotNull();

            // This check runs only when both dates are set, so a missing date produces just the
            // NotNull error above and not a second, comparison error.
            RuleFor(x => x.BisDatum).Must(AfterVonDatum).WithMessage(Resources.validation_groesser_oder_gleich_Datum).When(x => x.VonDatum.HasValue && x.BisDatum.HasValue);

            RuleFor(x => x.Kontaktart)
                .NotEmpty()
                .Length(1, 100)
                .WithMessage(Resources.validation_max_Laenge);
        }

        /// <summary>
        /// Each date is passed with its format flag through DateTimeFormatHelper, the end date to
        /// GetEndDate and the start date to GetStartDate, and only the resulting date parts are
        /// compared. If either helper yields no value, the rule passes.
        /// </summary>
        private bool AfterVonDatum(NachrichtendienstKontaktItem instance, Date? value, ValidationContext<NachrichtendienstKontaktItem> context)
        {
            if (instance.BisDatum.HasValue)
            {
                if (instance.BisDatum.HasValue)
                {
                    var endDate = Base.Utils.DateTimeFormatHelper.GetEndDate(instance.BisDatum, instance.BisDatumFormat);
                    var startDate = Base.Utils.DateTimeFormatHelper.GetStartDate(instance.VonDatum, instance.VonDatumFormat);

                    if (endDate.HasValue && startDate.HasValue)
                    {
                        var bisDatum = endDate.Value.ToDate();
                        var vonDatum = startDate.Value.ToDate();

                        if (bisDatum < vonDatum)
                        {
                            // Supplies the start date as the ComparisonValue placeholder so the
                            // error message can name the date the end must not precede.
                            context.MessageFormatter.AppendArgument("ComparisonValue", vonDatum.ToShortString());
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Locking on the instance's Lock keeps validation from running at the same time as other
        /// code that holds the same lock on this item.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<NachrichtendienstKontaktItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<NachrichtendienstKontaktItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }
    }
}
