/*
 * Validates travel entries (ReiseItem) with FluentValidation rules registered in the constructor,
 * and is exported through MEF as an IValidator tagged with its model type. Start dates must lie
 * before the document's "today" and not before a birthday. End dates must not precede the start.
 * The destination text has a length limit, and a travel person must be chosen when the document's
 * inspection type asks for one. The date predicates read the document's "today", birthdays and
 * settings through the DocumentModel helpers on the item's ParentModel. Both validate entry points
 * hold the item's Lock for the whole run.
 */
using System;
using System.ComponentModel.Composition;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using FluentValidation;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(ReiseItem))]
    [ExportMetadata("ValidatorType", typeof(ReiseItemValidator))]
    public class ReiseItemValidator : FluentAbstractValidatorEx<ReiseItem>
    {
        #region c'tor

        public ReiseItemValidator()
        {
            // In FluentValidation a rule does not stop after NotNull by default, so the Must
            // predicates also see a null VonDatum; they return true for it so that only NotNull
            // reports.
            RuleFor(x => x.VonDatum)
                .NotNull()
                .Must(InThePast).WithMessage(Resources.validation_in_der_Vergangenheit)
                .Must(NotBeforeBirthday).WithMessage(Resources.validation_nicht_vor_dem_Geburtstag);

            RuleFor(x => x.BisDatum)
                .NotNull();

            // This is kept as its own rule so the When condition gates only the ordering check and
            // not the NotNull rule on BisDatum above.
            RuleFor(x => x.BisDatum)
                .Must(GroesserGleichVonDatum).WithMessage(Resources.validation_groesser_oder_gleich_Datum)
                .When(x => x.VonDatum.HasValue && x.BisDatum.HasValue);

            // WithMessage binds to the validator just before it, so the custom text replaces only
            // the Length message; NotEmpty keeps its default text.
            RuleFor(x => x.ZielAnlass)
                .NotEmpty()
                .Length(1, 70)
                .WithMessage(Resources.validation_max_Laenge);

            // Undefined is rejected only when CheckRequiresPerson is true; otherwise any Person
            // value passes.
            RuleFor(x => x.Person)
                .NotEqual(TripPerson.Undefined)
                .When(x => CheckRequiresPerson(x))
                .WithMessage(Resources.validation_EnumWert_fehlt);
        }

        #endregion

        #region public methods

        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<ReiseItem> context)
        {
            // While this runs, other code that locks the same Lock object waits, so the item
            // cannot change through such code mid-validation.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<ReiseItem> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context.InstanceToValidate);
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// The end date is derived from the document's "today" and VonDatumFormat, and the value
        /// must be strictly before it. For example, if that end date is 31 March, then 31 March
        /// fails and 30 March passes. A null value passes.
        /// </summary>
        private bool InThePast(ReiseItem instance, Date? value, ValidationContext<ReiseItem> context)
        {
            if (value.HasValue == true)
            {
                Date lastPossibleDate = new Date(Base.Utils.DateTimeFormatHelper.GetEndDate(Else.Model.Models.DocumentModel.GetDocumentHeute(instance.ParentModel), instance.VonDatumFormat).Value);

                if (value.Value >= lastPossibleDate)
                {
                    return false;
                }
            }

            return true;
        }

        private bool NotInTheFuture(ReiseItem instance, Date? value, ValidationContext<ReiseItem> context)
        {
            if (value.HasValue == true)
            {
                Date today = new Date(Base.Utils.DateTimeFormatHelper.GetStartDate(Else.Model.Models.DocumentModel.GetDocumentHeute(instance.ParentModel), instance.BisDatumFormat).Value);
                Date endDate = (Date)Base.Utils.DateTimeFormatHelper.GetEndDate(instance.BisDatum, instance.BisDatumFormat);

                if (endDate > today)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The coarser of the two formats is taken as the shorter format string. For example,
        /// "yyyy" (4 chars) wins over "MM.yyyy" (7). The rule fails only when the end of BisDatum's
        /// period falls before the start of VonDatum's period. It passes when a helper returns
        /// null.
        /// </summary>
        private bool GroesserGleichVonDatum(ReiseItem instance, Date? value, ValidationContext<ReiseItem> context)
        {
            if (instance.BisDatum.HasValue == true && instance.BisDatum.HasValue == true)
            {
                string format = instance.VonDatumFormat.Length < instance.BisDatumFormat.Length ? instance.VonDatumFormat : instance.BisDatumFormat;

                DateTime? start = Base.Utils.DateTimeFormatHelper.GetEndDate(instance.BisDatum, format);
                DateTime? end = Base.Utils.DateTimeFormatHelper.GetStartDate(instance.VonDatum, format);

                if (start.HasValue && end.HasValue)
                {
                    Date startDate = start.Value.ToDate();
                    Date endDate = end.Value.ToDate();

                    if (startDate < endDate)
                    {
                        // The value is supplied as the "ComparisonValue" placeholder so the
                        // resource message can show the start date in the chosen format.
                        string comparisonValue = Base.Utils.DateTimeFormatHelper.GetDateFormatStringOrDefault(endDate, format, endDate.ToShortString());

                        context.MessageFormatter.AppendArgument("ComparisonValue", comparisonValue);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// If no person is required, the requester's birthday is used. For Both, the later
        /// birthday, meaning the younger person, is taken. The display name becomes Both only when
        /// the two birthdays are equal. The value fails when it lies before the start of the
        /// birthday's period in VonDatumFormat.
        /// </summary>
        private bool NotBeforeBirthday(ReiseItem instance, Date? value, ValidationContext<ReiseItem> context)
        {
            if (value.HasValue == true)
            {
                bool requiresPerson = CheckRequiresPerson(instance);
                TripPerson person = requiresPerson ? instance.Person : TripPerson.Requester;

                if (person != TripPerson.Undefined)
                {
                    Date? birthDay = null;
                    string displayName = "";

                    if (person == TripPerson.Requester)
                    {
                        birthDay = Else.Model.Models.DocumentModel.GetGeburtstag(instance.ParentModel);
                        displayName = Resources.enum_TripPerson_Requester;
                    }
                    else if (person == TripPerson.Partner)
                    {
                        birthDay = Else.Model.Models.DocumentModel.GetLebenspartnerGeburtstag(instance.ParentModel);
                        displayName = Resources.enum_TripPerson_Partner;
                    }
                    else if (person == TripPerson.Both)
                    {
                        birthDay = Else.Model.Models.DocumentModel.GetGeburtstag(instance.ParentModel);
                        displayName = Resources.enum_TripPerson_Requester;

                        Date? partnerBirthday = Else.Model.Models.DocumentModel.GetLebenspartnerGeburtstag(instance.ParentModel);

                        if (partnerBirthday != null)
                        {
                            // Example: requester born 1980-05-01 and partner born 1985-02-10 gives
                            // the partner's date, so a start in 1984 fails.
                            if (birthDay == null || (birthDay != null && birthDay.Value < partnerBirthday.Value))
                            {
                                birthDay = partnerBirthday;
                                displayName = Resources.enum_TripPerson_Partner;
                            }
                            else if (birthDay != null)
                            {
                                if (birthDay.Value.Equals(partnerBirthday.Value))
                                {
                                    displayName = Resources.enum_TripPerson_Both;
                                }
                            }
                        }
                    }

                    if (birthDay != null)
                    {
                        DateTime? startDate = Base.Utils.DateTimeFormatHelper.GetStartDate(birthDay, instance.VonDatumFormat);
                        Date birthDate = new Date(startDate.Value);

                        if (value.Value < birthDate)
                        {
                            if (context != null)
                            {
                                context.MessageFormatter.AppendArgument("Birthday", birthDay.Value.ToShortString());
                                // The person's name is appended only when the user picked the
                                // person. Otherwise the placeholder is empty.
                                context.MessageFormatter.AppendArgument("Requester", requiresPerson ? $", {displayName}" : "");
                            }

                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The result is true only for the six listed inspection kinds, and only while the
        /// partner's personal data is not marked Entfaellt. A null item, ParentModel or
        /// Vorgangsinformationen gives false. A missing Ue23 model or partner record leaves it
        /// true.
        /// </summary>
        private bool CheckRequiresPerson(ReiseItem item)
        {
            bool showPerson = false;

            if (item != null && item.ParentModel != null)
            {
                var documentModel = Model.Models.DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(item.ParentModel, dm => dm.VorgangsInformationen, null);

                if (documentModel != null)
                {
                    showPerson = (documentModel.InspectionType == DeclarationCheckKind.Ue2Sabotage
                                  || documentModel.InspectionType == DeclarationCheckKind.Ue2
                                  || documentModel.InspectionType == DeclarationCheckKind.Ue2Erg
                                  || documentModel.InspectionType == DeclarationCheckKind.Ue3
                                  || documentModel.InspectionType == DeclarationCheckKind.Ue3Erg
                                  || documentModel.InspectionType == DeclarationCheckKind.Ue3IE);

                    if (showPerson)
                    {
                        var documentModelUe23 = Model.Models.DocumentModel.GetDocumentProperty<IUe23SicherheitserklaerungModel>(item.ParentModel, dm => dm.Ue23Sicherheitserklaerung, null);

                        if (documentModelUe23 != null && documentModelUe23.LebensPartnerPersonalien != null)
                        {
                            showPerson = !documentModelUe23.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false);
                        }
                    }
                }
            }

            return showPerson;
        }

        /// <summary>
        /// The same person selection as NotBeforeBirthday applies, but here an Undefined person
        /// skips the check. Example: a birthday of 2000-03-15 makes 2018-03-15 the earliest passing
        /// date.
        /// </summary>
        private bool AtLeast18(ReiseItem instance, Date? value, ValidationContext<ReiseItem> context)
        {
            TripPerson person = TripPerson.Requester;

            if (CheckRequiresPerson(instance))
            {
                person = instance != null ? instance.Person : TripPerson.Undefined;
            }

            if (value.HasValue == true && person != TripPerson.Undefined)
            {
                Date? birthDay = null;

                if (person == TripPerson.Requester)
                {
                    birthDay = Else.Model.Models.DocumentModel.GetGeburtstag(instance.ParentModel);
                }
                else if (person == TripPerson.Partner)
                {
                    birthDay = Else.Model.Models.DocumentModel.GetLebenspartnerGeburtstag(instance.ParentModel);
                }
                else if (person == TripPerson.Both)
                {
                    birthDay = Else.Model.Models.DocumentModel.GetGeburtstag(instance.ParentModel);
                    Date? partnerBirthday = Else.Model.Models.DocumentModel.GetLebenspartnerGeburtstag(instance.ParentModel);

                    if (partnerBirthday != null)
                    {
                        if (birthDay == null || (birthDay != null && birthDay.Value < partnerBirthday.Value))
                        {
                            birthDay = partnerBirthday;
                        }
                    }
                }

                if (birthDay != null)
                {
                    if (value.Value < birthDay.Value.AddYears(18))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
