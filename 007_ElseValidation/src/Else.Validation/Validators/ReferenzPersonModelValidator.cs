/*
 * Validates a reference-person record with FluentValidation rules and is exported through MEF
 * under metadata that ties it to ReferenzPersonModel. The constructor registers every rule once.
 * Validate and ValidateEx lock the instance's Lock object, and they skip all rules when
 * ValidateReferenzPerson is false. Private helpers back the custom rules: years are checked
 * against the birth date and the document date, names against the parent model's personal data,
 * and phone numbers against a regex or special texts taken from resources.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Else.Base.Types;
using Else.Base.Validation;
using FluentValidation;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using System.ComponentModel.Composition;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Items;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(ReferenzPersonModel))]
    [ExportMetadata("ValidatorType", typeof(ReferenzPersonModelValidator))]
    public class ReferenzPersonModelValidator : FluentAbstractValidatorEx<ReferenzPersonModel>
    {
        public ReferenzPersonModelValidator()
        {
            RuleFor(x => x.Name).NotEmpty();
            RuleFor(x => x.Name).Length(0, 75).WithMessage(Resources.validation_max_Laenge);

            // Fails when Name matches a name from the parent model case-insensitively. The state
            // built by ValidationInfo.Warning from RelativeNameConfirmed is attached to the
            // failure.
            RuleFor(x => x.Name).Must((i, value, c) => NotSameName(i, value, c)).WithMessage(Resources.validation_keine_Verwandten)
                .WithState(x => ValidationInfo.Warning(x.RelativeNameConfirmed, null));
            RuleFor(x => x.Vorname).NotEmpty();
            RuleFor(x => x.Vorname).Length(0, 75).WithMessage(Resources.validation_max_Laenge);
            // WithMessage attaches only to the Length check, so NotEmpty keeps its default
            // message.
            RuleFor(x => x.Beruf).NotEmpty().Length(0, 75).WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.Seit).NotNull();
            // Seit is a year, and both year checks run unless Seit is 0. For example, with
            // GeburtsDatum in 1980 and Seit = 1975, NachGeburtstag returns false.
            RuleFor(x => x.Seit).Must((i, value) => NachGeburtstag(i, value)).WithMessage(Resources.validation_ungueltige_Jahreszahl).When(i => SeitIstNichtNull(i));
            RuleFor(x => x.Seit).Must((i, value) => InVergangenheit(i, value)).WithMessage(Resources.validation_nicht_in_der_Zukunft).When(i => SeitIstNichtNull(i));

            // Each flag must be true when the other is false, so at least one contact kind is
            // required. If both are false, both rules fail with the same message.
            RuleFor(x => x.BeruflicherKontakt).Must((i, v) => v).WithMessage(Resources.validation_beruflicher_oder_privater_Kontakt).When(i => !i.PrivaterKontakt && SeitIstNichtNull(i));
            RuleFor(x => x.PrivaterKontakt).Must((i, v) => v).WithMessage(Resources.validation_beruflicher_oder_privater_Kontakt).When(i=> !i.BeruflicherKontakt && SeitIstNichtNull(i));

            // Together with the AnschriftPrivat rule, this requires at least one address. When
            // both are empty, both fields report an error.
            RuleFor(x => x.AnschriftBeruf).NotEmpty().When(x => string.IsNullOrEmpty(x.AnschriftPrivat));
            RuleFor(x => x.AnschriftBeruf).Length(0, 100).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.TelefonBeruf).Length(0, 90).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.TelefonBeruf).NotEmpty().When(x => string.IsNullOrEmpty(x.TelefonPrivat));
            // Format checking is skipped for empty values, so an empty number is reported only by
            // the NotEmpty pair above.
            RuleFor(x => x.TelefonBeruf).Must((x, value, c) =>
                    GueltigeTelefonnummer(x, value, c)).WithMessage(Resources.validation_Text_ungleich_entfaellt)
                .When(x => !string.IsNullOrEmpty(x.TelefonBeruf));
            RuleFor(x => x.EmailBeruf).Length(0, 90).WithMessage(Resources.validation_max_Laenge);

            RuleFor(x => x.AnschriftPrivat).NotEmpty().When(x => string.IsNullOrEmpty(x.AnschriftBeruf));
            RuleFor(x => x.AnschriftPrivat).Length(0, 100).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.TelefonPrivat).Length(0, 90).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.TelefonPrivat).NotEmpty().When(x => string.IsNullOrEmpty(x.TelefonBeruf));
            RuleFor(x => x.TelefonPrivat).Must((x, value, c) => 
                    GueltigeTelefonnummer(x, value, c)).WithMessage(Resources.validation_Text_ungleich_entfaellt)
                .When(x => !string.IsNullOrEmpty(x.TelefonPrivat));
            RuleFor(x => x.EmailPrivat).Length(0, 90).WithMessage(Resources.validation_max_Laenge);

            // The birth date is required unless Seit is exactly 0.
            RuleFor(x => x.GeburtsDatum).NotNull().When(x => SeitIstNichtNull(x));
            RuleFor(x => x.GeburtsDatum).NichtInDerZukunft();

            RuleFor(x => x.Geburtsstaat).Must((x, value, c) => StateIsNotEmpty(x, value, c)).WithMessage(Resources.notempty_error);
            RuleFor(x => x.GeburtsstaatText).Length(0, 50).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Geburtsort).NotEmpty();
            RuleFor(x => x.Geburtsort).Length(0, 50).WithMessage(Resources.validation_max_Laenge);

            // District and federal state are required only when
            // MDState.IstDeutschlandOderDDR(Geburtsstaat) returns true.
            RuleFor(x => x.Geburtskreis).NotEmpty().When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat));
            RuleFor(x => x.Geburtskreis).Length(0, 50).WithMessage(Resources.validation_max_Laenge);
            RuleFor(x => x.Geburtsbundesland).NotEmpty().When(x => MDState.IstDeutschlandOderDDR(x.Geburtsstaat));
            // A missing gender yields a failure whose state comes from ValidationInfo.Warning with
            // NoSexSelectedConfirmed. The rule is skipped when Seit is 0.
            RuleFor(x => x.Geschlecht).NotEqual(Sex.Undefined).WithMessage(Resources.validation_Keine_Geschlechtsangabe).WithState(x => ValidationInfo.Warning(x.NoSexSelectedConfirmed, null)).When(x => SeitIstNichtNull(x));

        }

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<ReferenzPersonModel> context)
        {
            // Holding the instance's Lock keeps other code that locks the same object from running
            // while the rules read the model.
            lock (context.InstanceToValidate.Lock)
            {
                // When ValidateReferenzPerson is false, an empty result with no errors is
                // returned, so the record counts as valid.
                return context.InstanceToValidate.ValidateReferenzPerson ? base.Validate(context) : new FluentValidation.Results.ValidationResult();
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<ReferenzPersonModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return context.InstanceToValidate.ValidateReferenzPerson ? base.Validate(context) : new FluentValidation.Results.ValidationResult();
            }
        }

        /// <summary>
        /// Returns false only when Seit equals 0. A null instance or a null Seit yields true, so
        /// the dependent rules still run in those cases.
        /// </summary>
        private bool SeitIstNichtNull(ReferenzPersonModel instance)
        {
            return instance != null && instance.Seit.HasValue ? instance.Seit.Value != 0 : true;
        }

        /// <summary>
        /// A null year passes. So does a missing birth date, since the rule needs a year to compare
        /// against.
        /// </summary>
        private bool NachGeburtstag(ReferenzPersonModel instance, int? value)
        {
            if (value.HasValue)
            {
                //Geburtstag an Dokumentdatum angepasst
                var geburtstagAdaptied = DocumentModel.GetGeburtstag((Base.Model.IModel)instance);
                // Takes the later of GeburtsDatum and the document-adjusted birthday, or whichever
                // one exists. For example, with GeburtsDatum in 1980 and an adjusted date in 1982,
                // 1982 is used, and Seit = 1981 fails.
                var geburtstag = instance.GeburtsDatum.HasValue & geburtstagAdaptied.HasValue ? (instance.GeburtsDatum.Value>geburtstagAdaptied.Value ? instance.GeburtsDatum : geburtstagAdaptied) : (geburtstagAdaptied.HasValue ? geburtstagAdaptied : instance.GeburtsDatum);

                if (geburtstag.HasValue)
                {
                    var year = geburtstag.Value.Year;
                    if (value.Value < year)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The upper bound is the year of the document's "today", not the system clock. Seit = 2031
        /// fails when that date falls in 2030.
        /// </summary>
        private bool InVergangenheit(ReferenzPersonModel instance, int? value)
        {
            if (value.HasValue)
            {
                Date heute = DocumentModel.GetDocumentHeute((Base.Model.IModel)instance);
                int year = heute.Year;
                if (value.Value > year)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only a parent that implements IUe23SicherheitserklaerungModel is checked. With any other
        /// parent, or an empty value, the rule passes.
        /// </summary>
        private bool NotSameName(ReferenzPersonModel instance, string value, ValidationContext<ReferenzPersonModel> context)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var model = instance.ParentModel as IUe23SicherheitserklaerungModel;
                if (model != null)
                {
                    var NameListe = new List<string>();
                    if (model.Personalien != null)
                    {
                        if (!string.IsNullOrEmpty(model.Personalien.Name))
                        {
                            NameListe.Add(model.Personalien.Name);
                        }

                        if (model.Personalien.FruehereNamen != null)
                        {
                            // Besides the current name, only former names of kind NameKind.Born
                            // are compared.
                            foreach (FruehererNameItem item in model.Personalien.FruehereNamen)
                            {
                                if (item.Namensart == NameKind.Born && !string.IsNullOrEmpty(item.Name))
                                {
                                    NameListe.Add(item.Name);
                                }
                            }
                        }
                    }

                    if (model.LebensPartnerPersonalien != null)
                    {
                        if (!string.IsNullOrEmpty(model.LebensPartnerPersonalien.Name))
                        {
                            NameListe.Add(model.LebensPartnerPersonalien.Name);
                        }

                        if (model.LebensPartnerPersonalien.FruehereNamen != null)
                        {
                            foreach (FruehererNameItem item in model.LebensPartnerPersonalien.FruehereNamen)
                            {
                                if (item.Namensart == NameKind.Born && !string.IsNullOrEmpty(item.Name))
                                {
                                    NameListe.Add(item.Name);
                                }
                            }
                        }
                    }


                    foreach (var name in NameListe)
                    {
                        // The comparison ignores case under the current culture, so "Müller" and
                        // "MÜLLER" match.
                        if (string.Equals(name, value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Supplies the {Name} placeholder for the validation_keine_Verwandten
                            // message.
                            context.MessageFormatter.AppendArgument("Name", value);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A value passes if the resource regex matches it. Otherwise it must equal one of the
        /// pipe-separated special texts exactly, with case counting.
        /// </summary>
        private bool GueltigeTelefonnummer(ReferenzPersonModel instance, string value, ValidationContext<ReferenzPersonModel> context)
        {
            if (Telefonnummer(value))
            {
                return true;
            }

            var specialTexts = Resources.validation_RegEx_RefPersonPhoneNumberSpecialTexts ?? "";
            foreach (var specialText in specialTexts.Split('|'))
            {
                if (specialText.Equals(value))
                {
                    return true;
                }
            }

            return false;
        }

        private bool StateIsNotEmpty(ReferenzPersonModel instance, MDState value, ValidationContext<ReferenzPersonModel> context)
        {
            // Passes if a state object is selected or free-form text is entered. The cast to
            // object makes the null test a reference comparison that bypasses any == overload on
            // MDState.
            return ((object)value != null) || !string.IsNullOrEmpty(instance.GeburtsstaatText);
        }

        private static bool Telefonnummer(string value)
        {
            // The pattern is read from resources, and a new Regex is built on every call. IsMatch
            // looks for a match anywhere in the value unless the pattern itself is anchored.
            Regex rgx = new Regex(Resources.validation_RegEx_RefPersonPhoneNumberValidation);
            if (rgx.IsMatch(value))
            {
                return true;
            }

            return false;
        }
    }
}
