/*
 * Checks the model validator's rules: required fields per page group, master data warnings that
 * can be confirmed, residence gaps in the final check, date ranges and the ID card check digit.
 * Documents come from the TestDocuments builders, and the shared fixture's master data feeds the
 * postcode check. Some residences are attached to their list by hand, so the rules can reach the
 * surrounding document.
 */
using System.Collections.Generic;
using System.Linq;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Else.Validation;
using FluentValidation;
using Xunit;
using static Else.Tests.Model.TestDocuments;
using ValidationResult = Else.Base.Validation.ValidationResult;

namespace Else.Tests.Validation
{
    [Collection("Program")]
    public class ValidatorTests
    {
        private readonly Else.Base.Validation.IValidator validator = new ModelValidator();
        private readonly ProgramFixture program;

        /// <summary>
        /// The shared fixture is injected to reach the master data instance the program resolves.
        /// </summary>
        public ValidatorTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// The Ue1 declaration's personal data is a PersonalienUe1Model, which the tests need for
        /// its Ue1 properties.
        /// </summary>
        private static PersonalienUe1Model Personalien(DocumentModel doc) => (PersonalienUe1Model)doc.Ue1Sicherheitserklaerung.Personalien;

        [Fact]
        public void EmptyRequiredFieldIsAnErrorOnItsPage()
        {
            var personalien = Personalien(Ue1());

            // Validates only the properties of the given page group.
            ValidationResult jobs = validator.ValidateModelProperties(personalien, PropertyGroupKey.PersonJobs);

            var failure = jobs.Errors.Single(f => f.PropertyName == "Beruf");
            Assert.Same(personalien, failure.Instance);
            Assert.Equal(ValidationKind.Error, failure.Kind);
            // Beruf belongs to the jobs group, so validating the names group leaves it out.
            Assert.DoesNotContain(validator.ValidateModelProperties(personalien, PropertyGroupKey.PersonNames).AllErrors, f => f.PropertyName == "Beruf");
        }

        [Fact]
        public void FilledPageValidatesClean()
        {
            var personalien = Personalien(Ue1());
            // With these three flags set, the Ue1 names need no further list entries and the page
            // passes with no warnings.
            personalien.KeineFruehereNamen = true;
            personalien.KeineWeiterenVornamen = true;
            personalien.KeineFruehereVornamen = true;

            ValidationResult names = validator.ValidateModelProperties(personalien, PropertyGroupKey.PersonNames);

            Assert.True(names.IsValid);
            Assert.False(names.HasWarnings);
        }

        [Fact]
        public void ZipCodeNotInMasterDataIsAWarningUntilConfirmed()
        {
            var doc = Ue1();
            var germany = doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland;
            var md = (IModelMasterData)program.Services[typeof(IModelMasterData)];
            // 99999 is chosen as a postcode absent from master data; everything else on the
            // residence is filled.
            var residence = new WohnsitzDeutschlandItem { VonDatum = ThisMonth.AddMonths(-70), BisDatum = ThisMonth, Hauptwohnung = true, Strasse = "Domplatz", Hausnummer = "1", Ort = "Köln", Postleitzahl = "99999", Bundesland = md.FederalStatesDEU.First(), ParentModel = germany };
            germany.Wohnsitze.Add(residence);

            ValidationResult result = validator.ValidateObject(residence);
            // A warning alone leaves the result valid.
            Assert.True(result.IsValid);
            var warning = result.AllWarnings.Single(w => w.PropertyName == "Postleitzahl");
            Assert.True(warning.CanConfirm);
            Assert.True(result.HasUnconfirmedWarnings);

            // The confirmation set on the warning is still there on the next validation, which
            // then reports the warning as confirmed.
            warning.Confirmed = true;
            result = validator.ValidateObject(residence);
            Assert.False(result.HasUnconfirmedWarnings);
            Assert.True(result.AllWarnings.Single(w => w.PropertyName == "Postleitzahl").IsConfirmed);
        }

        [Fact]
        public void FinalCheckReportsAResidenceGap()
        {
            var doc = Ue1();
            doc.IsFinalCheck = true;
            var germany = doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland;
            germany.Wohnsitze.AddRange(new[] { Residence(70, 20), Residence(14, 0) });
            // Sets the parent references of the residences just added.
            doc.CheckParentReferences();

            ValidationResult result = validator.ValidateModel(germany, null);

            var gap = result.AllWarnings.Single(w => w.ValidationInfo?.FailureInfo is LueckenPruefErgebnis);
            Assert.Same(germany, gap.Instance);
            // Counted back from ThisMonth, one residence ends at 20 and the next starts at 14, so
            // the first uncovered month is 19.
            Assert.Equal(ThisMonth.AddMonths(-19), ((LueckenPruefErgebnis)gap.ValidationInfo.FailureInfo).Luecken.Single().From);
        }

        [Fact]
        public void AgeMustLieBetween15And100()
        {
            var personalien = Personalien(Ue1());

            personalien.GeburtsDatum = Date.Today.AddYears(-10);
            // Ten years old is below the range and gives exactly one error.
            Assert.Single(validator.ValidateProperty(personalien, "GeburtsDatum").AllErrors);
            personalien.GeburtsDatum = Date.Today.AddYears(-101);
            // 101 years is above the range.
            Assert.Single(validator.ValidateProperty(personalien, "GeburtsDatum").AllErrors);
            personalien.GeburtsDatum = Date.Today.AddYears(-30);
            Assert.True(validator.ValidateProperty(personalien, "GeburtsDatum").IsValid);
        }

        [Fact]
        public void IdCardNumberNeedsItsCheckDigit()
        {
            // Runs the IdCardNumber rule alone, outside the model validator.
            var rules = new InlineValidator<PersonalienUe23Model>();
            rules.RuleFor(x => x.AusweisNummerText).IdCardNumber();

            Assert.True(rules.Validate(new PersonalienUe23Model { AusweisNummerText = "L01X00T471" }).IsValid);
            // Changing only the last character breaks the check digit.
            Assert.False(rules.Validate(new PersonalienUe23Model { AusweisNummerText = "L01X00T472" }).IsValid);
        }

        [Fact]
        public void BirthdayOfAParentMustNotBeInTheFuture()
        {
            var father = Ue1(DeclarationPersonKind.Soldier, DeclarationCheckKind.Ue2).Ue23Sicherheitserklaerung.AngabenZumVater;

            // Tomorrow fails, and today passes.
            father.GeburtsDatum = Date.Today.AddDays(1);
            Assert.Contains(validator.ValidateProperty(father, "GeburtsDatum").AllErrors, f => f.PropertyName == "GeburtsDatum");
            father.GeburtsDatum = Date.Today;
            Assert.DoesNotContain(validator.ValidateProperty(father, "GeburtsDatum").AllErrors, f => f.PropertyName == "GeburtsDatum");
        }

        [Fact]
        public void ResidenceMustNotStartBeforeTheParameterStart()
        {
            var doc = Ue1();
            var germany = doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland;
            // A residence this recent lies inside the allowed range.
            var residence = Residence(3, 0);
            residence.ParentModel = germany;
            germany.Wohnsitze.Add(residence);
            Assert.DoesNotContain(validator.ValidateProperty(residence, "VonDatum").AllErrors, f => f.PropertyName == "VonDatum");

            // One month before the earliest start the gap checker allows for Germany.
            residence.VonDatum = new YearMonth(DocumentModel.GetWohnsitzLueckenPruefer(germany, true).AngabenDeutschland.StartErfassungMinimum).AddMonths(-1);
            Assert.Contains(validator.ValidateProperty(residence, "VonDatum").AllErrors, f => f.PropertyName == "VonDatum");
        }
    }
}
