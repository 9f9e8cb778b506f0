/*
 * Runs WohnsitzLueckenPruefer.LueckenPruefung on test declarations. It checks which residence gaps
 * come out as errors and which as warnings, depending on the period, the final-check flag and the
 * person and check kind.
 */
using System.Linq;
using Else.Base.Types;
using Else.Model.Models;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Xunit;
using static Else.Tests.Model.TestDocuments;

namespace Else.Tests.Model
{
    [Collection("Program")]
    public class ResidenceGapTests
    {
        /// <summary>
        /// Asserts that the check itself returns true and hands back the error and warning results
        /// as a pair.
        /// </summary>
        private static (LueckenPruefErgebnis fehler, LueckenPruefErgebnis warnungen) Check(DocumentModel doc)
        {
            Assert.True(WohnsitzLueckenPruefer.LueckenPruefung(doc, true, out LueckenPruefErgebnis fehler, out LueckenPruefErgebnis warnungen));
            return (fehler, warnungen);
        }

        [Fact]
        public void GapInTheLastFiveYearsIsAWarningCoverableByAdditionalEntries()
        {
            var doc = Ue1();
            // Residences end 20 months ago and start again 14 months ago, leaving months 19 to 15
            // before now: a five-month gap.
            doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.AddRange(new[] { Residence(70, 20), Residence(14, 0) });

            var (fehler, warnungen) = Check(doc);

            Assert.Empty(fehler.Luecken);
            Assert.Equal(ThisMonth.AddMonths(-19), warnungen.Luecken.Single().From);
            Assert.Equal(ThisMonth.AddMonths(-15), warnungen.Luecken.Single().To);
            Assert.Contains(warnungen.Ausgleichsmoeglichgkeiten, a => a.LueckenDurchErgaenzendeAngabenAusgeglichen.Count > 0);
        }

        [Fact]
        public void GapsUpToTheAllowedLengthAreNoWarningInTheFinalCheck()
        {
            var doc = Ue1();
            // Here the gap is only months 19 and 18 before now. It counts as a warning until
            // IsFinalCheck is set.
            doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.AddRange(new[] { Residence(70, 20), Residence(17, 0) });

            Assert.NotEmpty(Check(doc).warnungen.Luecken);
            doc.IsFinalCheck = true;
            Assert.Empty(Check(doc).warnungen.Luecken);
        }

        [Fact]
        public void GapBeforeAge18IsAnErrorWhereResidencesSinceBirthAreRequired()
        {
            var doc = Ue1(DeclarationPersonKind.MADEmployee, DeclarationCheckKind.Ue3Erg);
            // The person is born 1980-05. Residences cover up to 1989-12 and again from 1990-06,
            // so 1990-01 to 1990-05 is missing.
            doc.Ue23Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.AddRange(new[] { Residence(new YearMonth(1980, 5), new YearMonth(1989, 12)), Residence(new YearMonth(1990, 6), ThisMonth) });

            var (fehler, warnungen) = Check(doc);

            Assert.Equal(new YearMonthRange(new YearMonth(1990, 1), new YearMonth(1990, 5)), fehler.Luecken.Single());
            Assert.Empty(warnungen.Luecken);
            // A plain Ue1 with no residences yields no gap errors.
            Assert.Empty(Check(Ue1()).fehler.Luecken);
        }
    }
}
