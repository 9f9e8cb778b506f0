/*
 * Validates one information person's details. Most required-field rules are gated by IsActive,
 * which switches them off when the parent persons model marks the persons as omitted or when there
 * is no such parent, while the length limits and the future-date check on the birth date apply
 * regardless. Geburtskreis is required whenever MDState.IstDeutschlandOderDDR holds for the birth
 * state, and Geburtsbundesland additionally needs the person to be active. Both entry points
 * validate while holding the model's Lock.
 */
using Else.Base;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ResourceLib.Properties;
 using FluentValidation;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(AuskunftspersonModel))]
    [ExportMetadata("ValidatorType", typeof(AuskunftspersonModelValidator))]
    public class AuskunftspersonModelValidator : FluentAbstractValidatorEx<AuskunftspersonModel>
    {
        public AuskunftspersonModelValidator()
        {
            // WithMessage attaches the max-length text to Length only, and When gates both
            // NotEmpty and Length, so an inactive person skips the whole rule.
            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Name)
                .NotEmpty().Length(1, 50), Resources.validation_max_Laenge),
                x => IsActive(x));


            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Vornamen)
                .NotEmpty().Length(1, 75), Resources.validation_max_Laenge),
                x => IsActive(x));

            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Beziehung)
                .NotEmpty().Length(1, 75), Resources.validation_max_Laenge),
                x => IsActive(x));

            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Anschrift)
                .NotEmpty().Length(1, 100), Resources.validation_max_Laenge),
                x => IsActive(x));

            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Telefon)
                .NotEmpty().Length(1, 75), Resources.validation_max_Laenge), x => IsActive(x));

            DefaultValidatorOptions.When(RuleFor(x => x.GeburtsDatum)
                .NotNull(), x => IsActive(x));

            // Not wrapped in When, so a birth date in the future is reported even for an inactive
            // person.
            RuleFor(x => x.GeburtsDatum)
                .NichtInDerZukunft();

            DefaultValidatorOptions.When(DefaultValidatorOptions.WithMessage(RuleFor(x => x.Geburtsstaat)
                .Must(StateIsNotEmpty), Resources.notempty_error), x => IsActive(x));

            DefaultValidatorOptions.WithMessage(RuleFor(x => x.GeburtsstaatText)
                .Length(0, 50), Resources.validation_max_Laenge);

            DefaultValidatorOptions.When(RuleFor(x => x.Geburtsort)
                .NotEmpty(), x => IsActive(x));
            DefaultValidatorOptions.WithMessage(RuleFor(x => x.Geburtsort)
                .Length(0, 50), Resources.validation_max_Laenge);

            // Gated only by the birth-state check, not by IsActive.
            DefaultValidatorOptions.When(RuleFor(x => x.Geburtskreis)
                .NotEmpty(), x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat));

            DefaultValidatorOptions.WithMessage(RuleFor(x => x.Geburtskreis)
                .Length(0, 50), Resources.validation_max_Laenge);


            DefaultValidatorOptions.When(RuleFor(x => x.Geburtsbundesland)
                .NotEmpty(), x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat) && IsActive(x));
        }

        public override FluentValidation.Results.ValidationResult Validate(FluentValidation.ValidationContext<AuskunftspersonModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(FluentValidation.ValidationContext<AuskunftspersonModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context.InstanceToValidate); 
            }
        }

        /// <summary>
        /// Returns false when the model or its parent is null or the parent is not an
        /// IAuskunftspersonenModel; otherwise the person is active unless the parent's Entfaellt is
        /// exactly true, so null and false both count as active.
        /// </summary>
        private static bool IsActive(AuskunftspersonModel apm)
        {
            if ((apm != null) && (apm.ParentModel != null) && (apm.ParentModel is IAuskunftspersonenModel))
            {
                return (((IAuskunftspersonenModel)apm.ParentModel).Entfaellt != true);
            }

            return false;
        }

        /// <summary>
        /// Accepts a value matching the phone-number pattern from resources; otherwise strips
        /// surrounding quotes, spaces and tabs and accepts only an exact match with the resource
        /// constant const_entfaellt.
        /// </summary>
        private bool GueltigeTelefonnummer(AuskunftspersonModel instance, string value, ValidationContext<AuskunftspersonModel> context)
        {
            Regex regex = new Regex(Resources.validation_RegEx_PhoneNumberValidation);
            if (regex.IsMatch(value))
            {
                return true;
            }

            value = value.Trim('"', ' ', '\t', '\'');
            return (String.Equals(value, Resources.const_entfaellt));            
        }

        /// <summary>
        /// Either a master-data state or non-empty free text in GeburtsstaatText satisfies the
        /// rule.
        /// </summary>
        private bool StateIsNotEmpty(AuskunftspersonModel instance, MDState value, ValidationContext<AuskunftspersonModel> context)
        {
            return ((value != null) || (!String.IsNullOrEmpty(instance.GeburtsstaatText)));            
        }
    }
}
