/*
 * Checks the encrypted parameter and config files against the built-in defaults and the session
 * state they set. The parameter tests load ElseParameter.data and compare each value or SiBe
 * checkbox flag with StandardElseParameterProvider. The session tests read Config.data,
 * ConfigSiBe.data and freshly written files through SessionData.InitFromConfigFile. SessionData
 * keeps static state, so each test that changes it restores the BP role in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Else.Base.Cryptography;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Scripting;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Xunit;
using static Else.Tests.Model.TestDocuments;

namespace Else.Tests.Model
{
    [Collection("Program")]
    public class ParameterAndSessionTests
    {
        /// <summary>
        /// Collection fixture that xUnit passes to the constructor; it is shared by all tests of
        /// the Program collection.
        /// </summary>
        private readonly ProgramFixture program;

        public ParameterAndSessionTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Each call reads and decrypts the shipped file into a new provider, so the tests share no
        /// parameter state.
        /// </summary>
        private static ElseParameterProvider LoadShippedParameters()
        {
            var provider = new ElseParameterProvider();
            provider.LoadEncrypted(ProgramFixture.DataFile("ElseParameter.data"));
            return provider;
        }

        [Fact]
        public void RequiredPeriodsComeFromTheParameterFileAndEqualTheDefaults()
        {
            var file = LoadShippedParameters();
            var standard = new StandardElseParameterProvider();
            // Both providers read the same document, so values that depend on it, such as the
            // birth date, can match.
            file.Dokument = standard.Dokument = Ue1();

            var allowedGap = file.GetParameterResult(WohnsitzBereich.Deutschland, PersonenGruppe.AbteilungIV, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, true);
            // Source File shows that the value of 2 comes from the parameter file and not from a
            // default.
            Assert.Equal(ParameterResultSource.File, allowedGap.Source);
            Assert.Equal(2, allowedGap.Value);
            // Start and allowed gap length must agree with the defaults for each of the nine pairs
            // of three areas and three groups.
            foreach (var bereich in new[] { WohnsitzBereich.Deutschland, WohnsitzBereich.Ausland, WohnsitzBereich.SMBS })
            {
                foreach (var gruppe in new[] { PersonenGruppe.AbteilungIV, PersonenGruppe.InSichh, PersonenGruppe.NachrDstMa })
                {
                    Assert.Equal(standard.GetParameterValue(bereich, gruppe, ElseParameterId.StartErfassung, true), file.GetParameterValue(bereich, gruppe, ElseParameterId.StartErfassung, true));
                    Assert.Equal(standard.GetParameterValue(bereich, gruppe, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, false), file.GetParameterValue(bereich, gruppe, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, false));
                }
            }

            // residences since birth for the intelligence service's own staff in the extended checks
            Assert.Equal(new Date(1980, 5, 17), file.GetParameterValue(WohnsitzBereich.Deutschland, PersonenGruppe.NachrDstMa, ElseParameterId.StartErfassung, true));
            // For department IV, recording starts 60 months (five years) before today. The line
            // above expects 1980-05-17, the birth date that TestDocuments.Ue1 sets.
            Assert.Equal(Date.Today.AddMonths(-60), file.GetParameterValue(WohnsitzBereich.Deutschland, PersonenGruppe.AbteilungIV, ElseParameterId.StartErfassung, true));
        }

        [Fact]
        public void SiBeCheckBoxesFollowTheParameterFileScripts()
        {
            // UserRole is static and shared with the other tests, so the finally block sets it
            // back to BP.
            SessionData.UserRole = UserRole.SiBe;
            try
            {
                var file = LoadShippedParameters();
                var standard = new StandardElseParameterProvider();
                foreach (var modus in new[] { DeclarationModus.First, DeclarationModus.Repeated, DeclarationModus.Actualized })
                {
                    foreach (var kind in new[] { DeclarationCheckKind.Ue1, DeclarationCheckKind.Ue2Sabotage, DeclarationCheckKind.Ue2, DeclarationCheckKind.Ue3, DeclarationCheckKind.Ue3IE })
                    {
                        // For the three modes and five check kinds, only the Enabled state of the
                        // four flags is compared.
                        SiBeSueFlags expected = standard.GetSiBeSueFlags(modus, kind, true, false);
                        SiBeSueFlags flags = file.GetSiBeSueFlags(modus, kind, true, false);
                        Assert.Equal(expected.SEinstUe.Enabled, flags.SEinstUe.Enabled);
                        Assert.Equal(expected.BeoHUe.Enabled, flags.BeoHUe.Enabled);
                        Assert.Equal(expected.DEinstUe.Enabled, flags.DEinstUe.Enabled);
                        Assert.Equal(expected.FunktSaboSchutz.Enabled, flags.FunktSaboSchutz.Enabled);
                    }
                }

                // With the third argument false, SEinstUe is off for a repeated Ue1 but on for a
                // first one.
                Assert.False(file.GetSiBeSueFlags(DeclarationModus.Repeated, DeclarationCheckKind.Ue1, false, false).SEinstUe.Enabled);
                Assert.True(file.GetSiBeSueFlags(DeclarationModus.First, DeclarationCheckKind.Ue1, false, false).SEinstUe.Enabled);
            }
            finally
            {
                SessionData.UserRole = UserRole.BP;
            }
        }

        [Fact]
        public void SessionDataComesFromTheShippedConfigFiles()
        {
            try
            {
                // InitFromConfigFile sets the static SessionData values; the finally block resets
                // them so later tests see BP and Other.
                SessionData.InitFromConfigFile(ProgramFixture.DataFile("Config.data"));
                Assert.Equal(UserRole.BP, SessionData.UserRole);
                Assert.Equal("M", SessionData.Owner);
                Assert.True(SessionData.EncryptNetData);
                Assert.False(string.IsNullOrEmpty(SessionData.AutoUpdateURL));

                SessionData.InitFromConfigFile(ProgramFixture.DataFile("ConfigSiBe.data"));
                Assert.True(SessionData.HasUserRoleSiBe);
            }
            finally
            {
                SessionData.UserRole = UserRole.BP;
                SessionData.UserEnvironment = UserEnvironment.Other;
            }
        }

        [Theory]
        [InlineData("<session_data Version=\"1.0\" Owner=\"X\"/>")]
        [InlineData("<session_data Version=\"0.9\" Owner=\"M\"/>")]
        [InlineData("<session_data Owner=\"M\"/>")]
        public void ConfigFileOfWrongOwnerOrVersionIsRefused(string xml)
        {
            string file = Path.GetTempFileName();
            // The same XML goes into the temporary file first encrypted, then as plain bytes.
            File.WriteAllBytes(file, SnkUtil.PublicAssemblyKeyEncryption(Encoding.UTF8.GetBytes(xml), null));

            // Decryptable content with a wrong owner, an older version or no version fails with
            // XmlException. The unencrypted copy fails earlier, with CryptographicException.
            Assert.Throws<XmlException>(() => SessionData.InitFromConfigFile(file));
            File.WriteAllBytes(file, Encoding.UTF8.GetBytes(xml));
            Assert.Throws<CryptographicException>(() => SessionData.InitFromConfigFile(file));
            File.Delete(file);
        }

        [Fact]
        public void NationalityOfAStateWithSecurityRisksNeedsManualReview()
        {
            var doc = Ue1();
            var states = ((IModelMasterData)program.Services[typeof(IModelMasterData)]).States.ToList();
            var personalien = doc.Ue1Sicherheitserklaerung.Personalien;
            personalien.Staatsangehoerigkeiten = new System.Collections.Generic.List<NationalityItem> { new NationalityItem { Nationality = states.First(s => s.Key == "DEU") } };
            int durchsicht = 0, anfrage = 0;
            var protokoll = new System.Collections.Generic.List<string>();

            doc.GetSollAbweichung(ref durchsicht, ref anfrage, protokoll);
            // The count after the German-only nationality is the baseline. The counters and log
            // are handed on to the second call.
            int withoutSmbs = durchsicht;
            Assert.DoesNotContain("bP Staatsangehörigkeit zu SMBS Land", protokoll);

            personalien.Staatsangehoerigkeiten.Add(new NationalityItem { Nationality = states.First(s => s.Key == "RUS") });
            // Adding RUS, which is in the SMBS list, must raise the review count by exactly one
            // and log the SMBS reason.
            doc.GetSollAbweichung(ref durchsicht, ref anfrage, protokoll);
            Assert.Equal(withoutSmbs + 1, durchsicht);
            Assert.Contains("bP Staatsangehörigkeit zu SMBS Land", protokoll);
        }
    }
}
