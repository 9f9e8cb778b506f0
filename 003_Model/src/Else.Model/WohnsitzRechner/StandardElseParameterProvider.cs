/*
 * Supplies fixed default settings for recording residence and training periods: display texts,
 * allowed gap lengths in months, and start dates. It also maps a declaration's check kind and
 * person kind to a PersonenGruppe, and decides which SiBeSueFlags options are enabled. The
 * attached Dokument is the only shared state. It supplies the reference day Heute, the two
 * birthdays and the process information, and every member that reads it falls back when it is
 * null. All GetParameterValue overloads end in GetParameterResult, the single switch that produces
 * each value. The ToString methods walk a fixed grid of area and parameter pairs through
 * GetParameterResultOrStandard to produce a readable dump for the bP and mbP sides.
 */
using System;
using System.Text;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Scripting;
using Else.Model.Types;
using Else.ResourceLib.Properties;

namespace Else.Model.WohnsitzRechner
{
    public class StandardElseParameterProvider : IElseParameterProvider
    {
        /// <summary>
        /// Backing field for Dokument; it stays null until a caller assigns it, and every reader
        /// below checks for null before using it.
        /// </summary>
        private IDocumentModel document;

        /// <summary>
        /// Leaves Dokument unset, so until it is assigned, Heute falls back to Date.Today,
        /// birthdays are null and DokumentPersonenGruppe is Undefined.
        /// </summary>
        public StandardElseParameterProvider()
        {
        }

        public virtual string Version
        {
            get { return "1.0"; }
        }

        public virtual string Owner
        {
            get { return "M"; }
        }

        /// <summary>
        /// Wenn diese Option aktiv ist, muss der Doktor-Titel "Dr."
        /// immer zusammen mit dem Vornamen gegeben werden. Z. B.:
        /// Vorname Dr. Nachname, geboren am XX.XX.XXXX, wohnhaft in....
        /// </summary>
        public virtual bool NettodatenTagDoktorTitel
        {
            // The base provider returns a constant false; only an override can turn the option on.
            get { return false; }
        }

        /// <summary>
        /// Person kinds without a case here, and all kinds when the switch matches nothing, yield
        /// PersonenGruppe.Undefined.
        /// </summary>
        public virtual PersonenGruppe GetPersonenGruppe(DeclarationCheckKind ueberpruefungsArt, DeclarationPersonKind person)
        {
            var result = PersonenGruppe.Undefined;
            // The check kind only influences the result for MADEmployee; the other four handled
            // person kinds map to AbteilungIV whatever the check kind is.
            var isUe2ErgOrUe3ErgKontrolle = ueberpruefungsArt == DeclarationCheckKind.Ue2Erg || ueberpruefungsArt == DeclarationCheckKind.Ue3Erg;

            switch (person)
            {
                case DeclarationPersonKind.VoluntaryMilitaryService:
                    result = PersonenGruppe.AbteilungIV;
                    break;

                case DeclarationPersonKind.Soldier:
                    result = PersonenGruppe.AbteilungIV;
                    break;

                case DeclarationPersonKind.EmployeeOrOfficial:
                    result = PersonenGruppe.AbteilungIV;
                    break;

                case DeclarationPersonKind.Other:
                    result = PersonenGruppe.AbteilungIV;
                    break;

                case DeclarationPersonKind.MADEmployee:
                    // For example, MADEmployee with Ue2Erg or Ue3Erg gives NachrDstMa, while
                    // MADEmployee with Ue1 gives InSichh.
                    result = isUe2ErgOrUe3ErgKontrolle ? PersonenGruppe.NachrDstMa : PersonenGruppe.InSichh;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Derives the group from the attached document's InspectionType and InspectionPerson,
        /// returning Undefined when there is no document or no VorgangsInformationen.
        /// </summary>
        public PersonenGruppe DokumentPersonenGruppe
        {
            get
            {
                var personenGruppe = PersonenGruppe.Undefined;

                if (Dokument != null)
                {
                    var vorgangsInfo = Dokument.VorgangsInformationen;

                    if (vorgangsInfo != null)
                    {
                        personenGruppe = GetPersonenGruppe(vorgangsInfo.InspectionType, vorgangsInfo.InspectionPerson);
                    }
                }

                return personenGruppe;
            }
        }

        /// <summary>
        /// Builds one parameter from area, group, parameter id and the isBP flag, which picks
        /// Geburtstag or LebenspartnerGeburtstag. It throws for ids not listed in the switch and
        /// can return null when no branch of a case applies.
        /// </summary>
        public virtual ParameterResult GetParameterResult(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            Date? geburstagOrNull = GetGeburtsdatum(isBP);
            // Null when the document or the chosen birthday is missing, and in that case the
            // Ausland start below falls back to the 60-month date.
            Date? vollendetes18oderAnfangErlaubtStartdatum = geburstagOrNull.HasValue ? geburstagOrNull.Value.AddYears(18) : (Date?)null;
            // Heute comes from the document when attached, otherwise from the system date.
            Date vonBeginnDerBeschaeftigung = Heute.AddMonths(-60);
            // Takes the earlier of the two dates. For someone aged 30, the 18th birthday lies 12
            // years back and the point 60 months back lies 5 years back, so the 18th birthday
            // wins. For someone aged 20, the 60-month date is earlier and is used.
            Date? minVonMaxVorlaeufigkeitenVollendetes18oderAnfangDerBeschaeftigung = new Date?(vollendetes18oderAnfangErlaubtStartdatum.HasValue ? vonBeginnDerBeschaeftigung < vollendetes18oderAnfangErlaubtStartdatum.Value ? vonBeginnDerBeschaeftigung : vollendetes18oderAnfangErlaubtStartdatum.Value : vonBeginnDerBeschaeftigung);

            ParameterResult result = null;

            switch (parameterId)
            {
                case ElseParameterId.WohnsitzErfassungsText:
                    // SMBS is tested first, so it wins over any person group; only the isBP flag
                    // chooses between its two texts.
                    if (bereich == WohnsitzBereich.SMBS)
                    {
                        result = new ParameterTextResult(isBP ? Resources.const_SMBS_Wohnsitze_bP : Resources.const_SMBS_Wohnsitze_mbP);
                    }
                    else if (personenGruppe == PersonenGruppe.NachrDstMa)
                    {
                        if (bereich == WohnsitzBereich.Deutschland)
                        {
                            result = new ParameterTextResult(isBP ? Resources.const_seit_Geburt : Resources.const_laenger_2_Monate_letzten_5_Jahre);
                        }
                        else if (bereich == WohnsitzBereich.Ausland)
                        {
                            result = new ParameterTextResult(isBP ? Resources.const_seit_Geburt : Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate);
                        }
                    }
                    else if (bereich == WohnsitzBereich.Deutschland)
                    {
                        result = new ParameterTextResult(Resources.const_laenger_2_Monate_letzten_5_Jahre);
                    }
                    else if (bereich == WohnsitzBereich.Ausland)
                    {
                        result = new ParameterTextResult(Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate);
                    }

                    break;

                case ElseParameterId.ErlaubteWohnsitzLueckenLaenge:
                    if (bereich == WohnsitzBereich.SMBS)
                    {
                        // SMBS allows no gap, while every other area, Undefined included, allows
                        // 2.
                        result = new ParameterIntResult(new Nullable<int>(0));
                    }
                    else
                    {
                        result = new ParameterIntResult(new Nullable<int>(2));
                    }

                    break;

                case ElseParameterId.StartErfassung:
                    // This check comes before any area test, so for NachrDstMa on the bP side the
                    // birthday is the start in every area, SMBS included.
                    if ((personenGruppe == PersonenGruppe.NachrDstMa) && isBP)
                    {
                        result = new ParameterYearMonthResult(GetGeburtsdatum(isBP), new Nullable<Int32>(0), null);
                    }
                    else if (bereich == WohnsitzBereich.Deutschland)
                    {
                        result = new ParameterYearMonthResult(vonBeginnDerBeschaeftigung, null, 61);
                    }
                    else if (bereich == WohnsitzBereich.Ausland)
                    {
                        result = new ParameterYearMonthResult(minVonMaxVorlaeufigkeitenVollendetes18oderAnfangDerBeschaeftigung, new Nullable<Int32>(18), 61);
                    }
                    else
                    {
                        // SMBS and Undefined reach this branch and start at the birthday, which is
                        // null when no document or birthday is available.
                        result = new ParameterYearMonthResult(GetGeburtsdatum(isBP), new Nullable<Int32>(0), null);
                    }

                    break;

                case ElseParameterId.StartSpeichernNetto:
                    if (bereich == WohnsitzBereich.Deutschland)
                    {
                        result = new ParameterYearMonthResult(vonBeginnDerBeschaeftigung, null, 61);
                    }
                    else
                    {
                        // Every area other than Deutschland, SMBS and Undefined included, uses the
                        // earlier-of-two date computed above.
                        result = new ParameterYearMonthResult(minVonMaxVorlaeufigkeitenVollendetes18oderAnfangDerBeschaeftigung, new Nullable<Int32>(18), 61);
                    }

                    break;

                case ElseParameterId.NichtSpeichernBisMonate:
                    // The same value of 2 is returned for every area, group and side.
                    result = new ParameterIntResult(new Nullable<int>(2));
                    break;

                case ElseParameterId.StartNormaleWohnsitze:
                    if (bereich == WohnsitzBereich.Deutschland)
                    {
                        result = new ParameterYearMonthResult(vonBeginnDerBeschaeftigung, null, 61);
                    }
                    else if (bereich == WohnsitzBereich.Ausland)
                    {
                        result = new ParameterYearMonthResult(minVonMaxVorlaeufigkeitenVollendetes18oderAnfangDerBeschaeftigung, new Nullable<Int32>(18), 61);
                    }
                    else
                    {
                        // As for StartErfassung, SMBS and Undefined start at the birthday, but
                        // here no group gets special handling.
                        result = new ParameterYearMonthResult(GetGeburtsdatum(isBP), new Nullable<Int32>(0), null);
                    }

                    break;

                case ElseParameterId.AusbildungErfassungsText:
                    result = new ParameterTextResult(Resources.const_sofern_der_Zeitraum_mehr_als_drei_Monate_umfasst);
                    break;

                case ElseParameterId.ErlaubteAusbildungsLueckenLaenge:
                    // Training gaps use a fixed 3 regardless of area and group, matching the
                    // three-month wording of the text above.
                    result = new ParameterIntResult(3);
                    break;

                default:
                    // Any enum value without a case ends here, so each new ElseParameterId needs a
                    // case before it can be requested.
                    throw new NotImplementedException(string.Format("parameter with id '{0}' not found", parameterId.ToString()));
            }

            // Null results from the text case are passed through unmarked; every non-null result
            // is tagged as coming from this standard provider.
            if (result != null)
            {
                result.Source = ParameterResultSource.Standard;
            }

            return result;
        }

        /// <summary>
        /// Unwraps the result into its Value and yields null when no result was produced.
        /// </summary>
        public virtual object GetParameterValue(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            var result = GetParameterResult(bereich, personenGruppe, parameterId, isBP);
            return result == null ? (object)null : result.Value;
        }

        /// <summary>
        /// Uses the group of the attached document, so the result changes once Dokument or its
        /// process information changes.
        /// </summary>
        public object GetParameterValue(WohnsitzBereich bereich, ElseParameterId parameterId, bool isBP)
        {
            return GetParameterValue(bereich, DokumentPersonenGruppe, parameterId, isBP);
        }

        /// <summary>
        /// Passes Undefined as the area. For the residence ids this means no text, a gap of 2 and
        /// birthday-based or earlier-of-two start dates, so it suits area-independent ids such as
        /// the training parameters.
        /// </summary>
        public object GetParameterValue(ElseParameterId parameterId, bool isBP)
        {
            return GetParameterValue(WohnsitzBereich.Undefined, DokumentPersonenGruppe, parameterId, isBP);
        }

        public IDocumentModel Dokument 
        {
            get { return document; }
            set { document = value; }
        }

        public Date Heute
        {
            get { return Dokument != null ? Dokument.Heute : Date.Today; }
        }

        public Date? GetGeburtsdatum(bool isBP)
        {
            // isBP true reads Geburtstag and false reads LebenspartnerGeburtstag; without a
            // document the result is null.
            return Dokument == null ? null : (isBP ? Dokument.Geburtstag : Dokument.LebenspartnerGeburtstag);
        }

        /// <summary>
        /// The dump reads values only through this virtual hook, so a derived provider that
        /// overrides it changes what ToString shows without touching GetParameterResult.
        /// </summary>
        protected virtual ParameterResult GetParameterResultOrStandard(WohnsitzBereich bereich, PersonenGruppe personenGruppe, ElseParameterId parameterId, bool isBP)
        {
            return GetParameterResult(bereich, personenGruppe, parameterId, isBP);
        }

        /// <summary>
        /// Concatenates the bP section followed by the mbP section.
        /// </summary>
        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append(ToString(true));
            str.Append(ToString(false));
            return str.ToString();
        }

        /// <summary>
        /// Both sections use the same reference day and document group and differ only in the
        /// birthday and side they pass on.
        /// </summary>
        public string ToString(bool bP)
        {
            var str = new StringBuilder();

            if (bP)
            {
                str.AppendLine("bP:");
                str.Append(DumpParameter(GetGeburtsdatum(true), Heute, DokumentPersonenGruppe, true));
            }
            else
            {
                str.AppendLine("mbP:");
                str.Append(DumpParameter(GetGeburtsdatum(false), Heute, DokumentPersonenGruppe, false));
            }

            return str.ToString();
        }

        /// <summary>
        /// The birthday and reference day are used only to format each value, while the values
        /// themselves are recomputed from the document for the given group and side.
        /// </summary>
        private string DumpParameter(Date? geburtstag, Date heute, PersonenGruppe personenGruppe, bool isBP)
        {
            var sb = new StringBuilder();

            Func<WohnsitzBereich, ElseParameterId, string> addLine = delegate (WohnsitzBereich bereich, ElseParameterId parameterId)
            {
                var value = GetParameterResultOrStandard(bereich, personenGruppe, parameterId, isBP);
                // Lines whose result is null print as undefined instead of failing on the missing
                // value.
                return string.Format("    {0}: {1}", parameterId.ToString(), value != null ? value.ToString(geburtstag, heute) : @"undefined");
            };

            sb.AppendLine("  Wohnsitze Deutschland:");
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.WohnsitzErfassungsText));
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.ErlaubteWohnsitzLueckenLaenge));
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.StartErfassung));
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.StartSpeichernNetto));
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.NichtSpeichernBisMonate));
            sb.AppendLine(addLine(WohnsitzBereich.Deutschland, ElseParameterId.StartNormaleWohnsitze));

            sb.AppendLine("  Wohnsitze Ausland:");
            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.WohnsitzErfassungsText));
            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.ErlaubteWohnsitzLueckenLaenge));
            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.StartErfassung));
            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.StartSpeichernNetto));
            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.NichtSpeichernBisMonate));

            sb.AppendLine(addLine(WohnsitzBereich.Ausland, ElseParameterId.StartNormaleWohnsitze));

            sb.AppendLine("  Wohnsitze SMBS:");
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.WohnsitzErfassungsText));
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.ErlaubteWohnsitzLueckenLaenge));
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.StartErfassung));
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.StartSpeichernNetto));
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.NichtSpeichernBisMonate));
            sb.AppendLine(addLine(WohnsitzBereich.SMBS, ElseParameterId.StartNormaleWohnsitze));

            sb.AppendLine("  Ausbildung:");
            // Training parameters do not depend on the area, so they are dumped with Undefined.
            sb.AppendLine(addLine(WohnsitzBereich.Undefined, ElseParameterId.AusbildungErfassungsText));
            sb.AppendLine(addLine(WohnsitzBereich.Undefined, ElseParameterId.ErlaubteAusbildungsLueckenLaenge));

            return sb.ToString();
        }

        /// <summary>
        /// Maps the declaration mode and check kind to values of UeberpruefungsModus and
        /// UeberpruefungsArt, then derives each option's Enabled state from that pair.
        /// </summary>
        public virtual SiBeSueFlags GetSiBeSueFlags(DeclarationModus modus, DeclarationCheckKind checkKind, bool neuanlage, bool hatTaetigkeit, bool? sEinstUe = null, bool? beoHUe = null, bool? dEinstUe = null, bool? funktSaboSchutz = null)
        {
            var flags = new SiBeSueFlags();

            var überprüfungsModus = new UeberpruefungsModus();
            var überprüfungsArt = new UeberpruefungsArt();

            switch (modus)
            {
                // Modes without a case leave flags.Modus at the value SiBeSueFlags starts with.
                case DeclarationModus.First:
                    flags.Modus = überprüfungsModus.Ueberpruefung;
                    break;
                case DeclarationModus.Repeated:
                    flags.Modus = überprüfungsModus.Wiederholung;
                    break;
                case DeclarationModus.Actualized:
                    flags.Modus = überprüfungsModus.Aktualisierung;
                    break;
                default:
                    break;
            }

            switch (checkKind)
            {
                // Check kinds without a case here, such as Ue2Erg and Ue3Erg, leave flags.Art
                // unchanged. Unless that starting value equals one of the compared values, every
                // option below stays disabled.
                case DeclarationCheckKind.Ue1:
                    flags.Art = überprüfungsArt.Ue1;
                    break;
                case DeclarationCheckKind.Ue2Sabotage:
                    flags.Art = überprüfungsArt.Ue2Sab;
                    break;
                case DeclarationCheckKind.Ue2:
                    flags.Art = überprüfungsArt.Ue2VS;
                    break;
                case DeclarationCheckKind.Ue3:
                    flags.Art = überprüfungsArt.Ue3;
                    break;
                case DeclarationCheckKind.Ue3IE:
                    flags.Art = überprüfungsArt.Ue3ie;
                    break;
                default:
                    break;
            }

            // Enabled only for Ueberpruefung or Aktualisierung with Ue1, Ue2VS or Ue3.
            // Wiederholung, Ue2Sab and Ue3ie never enable this option.
            flags.SEinstUe.Enabled =
                flags.Modus == überprüfungsModus.Ueberpruefung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3) ||
                flags.Modus == überprüfungsModus.Aktualisierung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3);

            // Enabled in all three mapped modes for Ue1, Ue2VS, Ue3 and Ue3ie; only Ue2Sab is
            // excluded.
            flags.BeoHUe.Enabled =
                flags.Modus == überprüfungsModus.Ueberpruefung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3 || flags.Art == überprüfungsArt.Ue3ie) ||
                flags.Modus == überprüfungsModus.Wiederholung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3 || flags.Art == überprüfungsArt.Ue3ie) ||
                flags.Modus == überprüfungsModus.Aktualisierung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3 || flags.Art == überprüfungsArt.Ue3ie);

            // Enabled in all three mapped modes for Ue1, Ue2Sab, Ue2VS and Ue3; Ue3ie is excluded
            // here, unlike for BeoHUe.
            flags.DEinstUe.Enabled =
                flags.Modus == überprüfungsModus.Ueberpruefung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3) ||
                flags.Modus == überprüfungsModus.Wiederholung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3) ||
                flags.Modus == überprüfungsModus.Aktualisierung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3);

            // Uses the same mode and kind set as DEinstUe, so the two options are always enabled
            // together.
            flags.FunktSaboSchutz.Enabled =
                flags.Modus == überprüfungsModus.Ueberpruefung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3) ||
                flags.Modus == überprüfungsModus.Wiederholung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3) ||
                flags.Modus == überprüfungsModus.Aktualisierung && (flags.Art == überprüfungsArt.Ue1 || flags.Art == überprüfungsArt.Ue2Sab || flags.Art == überprüfungsArt.Ue2VS || flags.Art == überprüfungsArt.Ue3);
            return flags;
        }
    }
}
