/*
 * Defines the validation rules for a nationality entry. Whether that entry is required depends on
 * the person model that owns it. If the parent is marked unknown or dropped, the nationality text
 * and status are required only once one of them is filled in; otherwise both are required whenever
 * the status can be edited. Length limits apply to the text and the remark, and a remark flagged
 * as needing rework always fails. The class is exported through MEF as an IValidator, and
 * validation runs while holding the instance's Lock object.
 */
namespace Else.Validation.Validators
{
    using System.ComponentModel.Composition;
    using Base.Utils;
    using Model.Items;
    using Model.Interfaces;
    using Model.MasterData;
    using Model.Types;
    using ResourceLib.Properties;
    using FluentValidation;
    using FluentValidation.Results;

    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(NationalityItem))]
    [ExportMetadata("ValidatorType", typeof(NationalityItemValidator))]
    public class NationalityItemValidator : FluentAbstractValidatorEx<NationalityItem>
    {
        /// <summary>
        /// The public constant sets the remark length limit used by the rule below, and other code
        /// can read the same value.
        /// </summary>
        public const int MaxLengthBemerkung = 200;

        public NationalityItemValidator()
        {
            // A minimum of 0 lets empty text through here, because the next rule decides when text
            // is required.
            RuleFor(x => x.NationalityText)
                .Length(min: 0, max: 50)
                .WithMessage(Resources.validation_max_Laenge);

            // Text is required unless the parent is inactive and the status is still Undefined.
            // For example, with a parent whose Unbekannt is true and an Undefined status, both
            // parts of the condition are false, so empty text is accepted.
            RuleFor(x => x.NationalityText)
                .NotEmpty()
                .When(x => NotInInactiveParent(x) || x.Status != NationalityStatus.Undefined);

            // The status must be chosen only when the status field is enabled and either the
            // parent is active or some text has been entered.
            RuleFor(x => x.Status)
                .NotEqual(NationalityStatus.Undefined)
                .WithMessage(Resources.validation_EnumWert_fehlt)
                .When(x => (NotInInactiveParent(x) || !string.IsNullOrEmpty(x.NationalityText)) && x.StatusIsEnabled);

            RuleFor(x => x.Bemerkung)
                .Length(min: 0, max: MaxLengthBemerkung)
                .WithMessage(Resources.validation_max_Laenge);

            // The item fails while this flag is true, so a remark marked as needing rework blocks
            // validation until the flag is cleared.
            RuleFor(x => x.BemerkungNachbearbeitungErforderlich)
                .Equal(false)
                .WithMessage(Resources.validation_Bemerkung_Nachbearbeitung_erforderlich);
        }

        /// <summary>
        /// Both overrides wrap base.Validate in the instance's lock so the rules read the item
        /// while no other holder of that lock is changing it.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<NationalityItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<NationalityItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// A null state passes. Otherwise the current document's person kind selects the flag to
        /// read: IsMADRequest for MADEmployee and IsRequest for any other kind. A set flag makes
        /// the result false.
        /// </summary>
        private bool IsP13Country(NationalityItem instance, MDState value, ValidationContext<NationalityItem> context)
        {
            var result = true;

            if (value != null)
            {
                var docKind = IoC.Get<IModelMasterData>().CurrentDocumentPersonKind;

                if (docKind == DeclarationPersonKind.MADEmployee
                    ? value.IsMADRequest
                    : value.IsRequest)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when the parent is one of four person models and its Unbekannt or
        /// Entfaellt flag equals true. It returns true for a null instance, for any other parent,
        /// and for a flag that is not true.
        /// </summary>
        private bool NotInInactiveParent(NationalityItem instance)
        {
            if (instance != null)
            {
                if (instance.ParentModel is IPersonalienElternModel parentModel)
                {
                    if (parentModel.Unbekannt == true)
                    {
                        return false;
                    }
                }

                if (instance.ParentModel is IPersonalienLebenspartnerModel lebenspartnerParentModel)
                {
                    if (lebenspartnerParentModel.Entfaellt == true)
                    {
                        return false;
                    }
                }

                if (instance.ParentModel is IWeiterePersonModel weiterePersonModel)
                {
                    if (weiterePersonModel.Unbekannt == true)
                    {
                        return false;
                    }
                }

                if (instance.ParentModel is IKindModel kindModel)
                {
                    if (kindModel.Unbekannt == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only for parents of the Eltern, WeiterePerson or Kind model kinds. A
        /// Lebenspartner parent, any other parent and a null instance all give false.
        /// </summary>
        private bool InWeiterePersonOderElternOderKind(NationalityItem instance)
        {
            if (instance != null)
            {
                if (instance.ParentModel is IPersonalienElternModel parentModel)
                {
                    return true;
                }

                if (instance.ParentModel is IWeiterePersonModel weiterePersonModel)
                {
                    return true;
                }

                if (instance.ParentModel is IKindModel kindModel)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
