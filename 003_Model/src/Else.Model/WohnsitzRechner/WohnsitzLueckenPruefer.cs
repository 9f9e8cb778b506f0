/*
 * Checks the residence history of one person, the BP side or the Lebenspartner side, for months
 * with no recorded residence, and reports overlapping main residences. Create reads per-area
 * parameters (Deutschland, Ausland, SMBS) from an IElseParameterProvider into
 * WohnsitzParameterAngaben objects. The window properties derive two checking windows from those
 * objects: an earlier one where every gap is an error, and a later one where gaps are warnings
 * that may be offset by residences or supplementary entries of an area. LueckenPruefung runs both
 * passes and attaches the main-residence overlaps to the warnings. The static helpers split a
 * single residence item around the start month of normal residences.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Else.Model.WohnsitzRechner
{
    /// <summary>
    /// Instances come only from Create, so every checker has its Document, IsBP and
    /// ParameterProvider set from the start.
    /// </summary>
    public class WohnsitzLueckenPruefer
    {
        /// <summary>
        /// Holds only the areas whose required parameters were all present, in the order
        /// Deutschland, Ausland, SMBS. Every window property and both check passes iterate this
        /// list, so an empty list makes the windows null and the passes return empty results.
        /// </summary>
        List<WohnsitzParameterAngaben> wohnsitzParameterAngaben = new List<WohnsitzParameterAngaben>();

        /// <summary>
        /// Private so that construction goes through Create, which fills the parameter sets.
        /// </summary>
        private WohnsitzLueckenPruefer() { }

        public IDocumentModel Document { get; private set; }

        /// <summary>
        /// Passed to every provider call and used to pick the BP or Lebenspartner lists of the
        /// document.
        /// </summary>
        public bool IsBP { get; private set; }

        /// <summary>
        /// True only for the inspection types Ue2Erg and Ue3Erg; a missing Document or
        /// VorgangsInformationen leaves kind at Undefined and gives false. The static residence
        /// helpers skip all splitting logic when this is false.
        /// </summary>
        public bool HatMADErgAngaben
        {
            get
            {
                DeclarationCheckKind kind = DeclarationCheckKind.Undefined;
                if (Document?.VorgangsInformationen != null)
                {
                    kind = Document.VorgangsInformationen.InspectionType;
                }
                return kind == DeclarationCheckKind.Ue2Erg || kind == DeclarationCheckKind.Ue3Erg;
            }
        }

        /// <summary>
        /// Falls back to the system date only when there is no document.
        /// </summary>
        public Date Heute => Document == null ? Date.Today : Document.Heute;

        /// <summary>
        /// Null when no provider is set; otherwise the provider's value for the side chosen by
        /// IsBP.
        /// </summary>
        public Date? Geburtsdatum => ParameterProvider == null ? null : ParameterProvider.GetGeburtsdatum(IsBP);

        /// <summary>
        /// Stays null when Create found one of the Deutschland parameters or the birth date
        /// missing.
        /// </summary>
        public WohnsitzParameterAngaben AngabenDeutschland { get; private set; }

        /// <summary>
        /// Stays null when one of the Ausland parameters was missing.
        /// </summary>
        public WohnsitzParameterAngaben AngabenAusland { get; private set; }

        /// <summary>
        /// Stays null when one of the SMBS parameters was missing.
        /// </summary>
        public WohnsitzParameterAngaben AngabenSMBS { get; private set; }

        /// <summary>
        /// Maps a residence item to its parameter set: a Deutschland item to AngabenDeutschland, a
        /// foreign item under an IBeziehungenInStaatenModel ancestor to AngabenSMBS, any other
        /// foreign item to AngabenAusland. Null targets, other types or an area that was not built
        /// give null. GetStartNormaleWohnsitze uses the same classification, so both must change
        /// together.
        /// </summary>
        public WohnsitzParameterAngaben GetZugehoerigeAngaben(object target)
        {
            WohnsitzParameterAngaben angaben = null;
            if (target != null)
            {
                if (target is WohnsitzDeutschlandItem)
                {
                    angaben = AngabenDeutschland;
                }
                else if (target is WohnsitzAuslandItem)
                {
                    var wItem = target as WohnsitzAuslandItem;
                    // The same item type serves two areas; only its position in the model tree
                    // tells SMBS from Ausland.
                    if (wItem.IsDescendantOf<IBeziehungenInStaatenModel>())
                    {
                        angaben = AngabenSMBS;
                    }
                    else
                    {
                        angaben = AngabenAusland;
                    }
                }
            }
            return angaben;
        }

        /// <summary>
        /// Classifies the target like GetZugehoerigeAngaben and asks the provider for that area's
        /// StartNormaleWohnsitze. Returns null without target, without provider or for an
        /// unclassifiable target.
        /// </summary>
        public Date? GetStartNormaleWohnsitze(object target)
        {
            Date? value = null;
            if (target != null && ParameterProvider != null)
            {
                WohnsitzBereich bereich = WohnsitzBereich.Undefined;
                if (target is WohnsitzDeutschlandItem)
                {
                    bereich = WohnsitzBereich.Deutschland;
                }
                else if (target is WohnsitzAuslandItem)
                {
                    var wItem = target as WohnsitzAuslandItem;
                    if (wItem.IsDescendantOf<IBeziehungenInStaatenModel>())
                    {
                        bereich = WohnsitzBereich.SMBS;
                    }
                    else
                    {
                        bereich = WohnsitzBereich.Ausland;
                    }
                }

                if (bereich != WohnsitzBereich.Undefined)
                {
                    // Uses the provider overload without a person group, unlike Create, which
                    // passes DokumentPersonenGruppe.
                    value = (Date?)ParameterProvider.GetParameterValue(bereich, ElseParameterId.StartNormaleWohnsitze, IsBP);
                }
            }

            return value;
        }

        public IElseParameterProvider ParameterProvider { get; private set; }

        /// <summary>
        /// Returns null when dm or its VorgangsInformationen is null, or when bP is false and the
        /// inspection type is none of the listed Ue types. Otherwise it returns a checker even if
        /// no area had complete parameters. When no provider is given, a
        /// StandardElseParameterProvider is created.
        /// </summary>
        public static WohnsitzLueckenPruefer Create(IDocumentModel dm, bool bP, IElseParameterProvider parameterProvider = null)
        {
            WohnsitzLueckenPruefer pruefer = null;


            if (dm != null)
            {
                if(parameterProvider == null)
                {
                    parameterProvider = new StandardElseParameterProvider();
                }

                // The provider must know the document before DokumentPersonenGruppe or any
                // parameter value is read below.
                parameterProvider.Dokument = dm;
                
                var verfahrensKz = dm.VorgangsInformationen;

                if (verfahrensKz != null)
                {
                    // Read once and passed to every lookup of all three areas.
                    var pg = parameterProvider.DokumentPersonenGruppe;

                    //nur Lueckenprueung der BP bzw. MbP entsprechend des Dokumenttyps ausführen
                    if (bP ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue1 ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue2Sabotage ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue2 ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue2Erg ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue3 ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue3Erg ||
                        verfahrensKz.InspectionType == DeclarationCheckKind.Ue3IE)
                    {
                        pruefer = new WohnsitzLueckenPruefer() { Document = dm, IsBP = bP, ParameterProvider = parameterProvider };

                        #region Deutschland
                        // The same section numbers are written as literals in LueckenPruefung and
                        // GetWohnsitzErgaenzendeAngaben.
                        var docId = bP ? "1.2" : "2.2";
                        Date? startErfassung = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Deutschland, pg, ElseParameterId.StartErfassung, bP);
                        Date? startSpeichern = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Deutschland, pg, ElseParameterId.StartSpeichernNetto, bP);
                        // The two int parameters are unboxed directly, so the provider must return
                        // an int for them; only the date parameters may be null.
                        int erlaubteLueckenLaenge = (int)parameterProvider.GetParameterValue(WohnsitzBereich.Deutschland, pg, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, bP);
                        var nichtSpeicherungBisMonate = (int)parameterProvider.GetParameterValue(WohnsitzBereich.Deutschland, pg, ElseParameterId.NichtSpeichernBisMonate, bP);
                        var startNormaleWohnsitze = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Deutschland, pg, ElseParameterId.StartNormaleWohnsitze, bP);
                        // The birth date is only required for the Deutschland area.
                        var gebursdatum = parameterProvider.GetGeburtsdatum(bP);

                        // All four values must be present; if one is missing the Deutschland area
                        // is left out of the list and AngabenDeutschland stays null.
                        if (startErfassung.HasValue && gebursdatum.HasValue && startSpeichern.HasValue && startNormaleWohnsitze.HasValue)
                        {
                            // The fifth argument receives the birth date here; the Ausland and
                            // SMBS calls pass StartErfassung in that position.
                            pruefer.AngabenDeutschland = new WohnsitzParameterAngaben(WohnsitzBereich.Deutschland, docId, startErfassung.Value, gebursdatum.Value, dm.Heute,
                                startSpeichern.Value, erlaubteLueckenLaenge, nichtSpeicherungBisMonate, startNormaleWohnsitze.Value, "Wohnsitz Deutschland");
                            // Adding to the list is what makes this area count in the window
                            // properties and both check passes.
                            pruefer.wohnsitzParameterAngaben.Add(pruefer.AngabenDeutschland);
                        }
                        #endregion

                        #region Ausland
                        // The local variables are reused; each is overwritten before use, so no
                        // Deutschland value leaks into this area.
                        docId = bP ? "1.3" : "2.3";
                        startErfassung = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Ausland, pg, ElseParameterId.StartErfassung, bP);
                        startSpeichern = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Ausland, pg, ElseParameterId.StartSpeichernNetto, bP);
                        erlaubteLueckenLaenge = (int)parameterProvider.GetParameterValue(WohnsitzBereich.Ausland, pg, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, bP);
                        nichtSpeicherungBisMonate = (int)parameterProvider.GetParameterValue(WohnsitzBereich.Ausland, pg, ElseParameterId.NichtSpeichernBisMonate, bP);
                        startNormaleWohnsitze = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.Ausland, pg, ElseParameterId.StartNormaleWohnsitze, bP);

                        // Unlike Deutschland, no birth date is needed here.
                        if (startErfassung.HasValue && startSpeichern.HasValue && startNormaleWohnsitze.HasValue)
                        {
                            pruefer.AngabenAusland = new WohnsitzParameterAngaben(WohnsitzBereich.Ausland, docId, startErfassung.Value, startErfassung.Value,
                                 dm.Heute, startSpeichern.Value, erlaubteLueckenLaenge, nichtSpeicherungBisMonate, startNormaleWohnsitze.Value, "Wohnsitz Ausland");
                            pruefer.wohnsitzParameterAngaben.Add(pruefer.AngabenAusland);
                        }
                        #endregion

                        #region SMBS
                        // The section number for this area comes from the document instead of a
                        // fixed literal.
                        docId = dm.GetBeziehungInStaatenDocument(bP);
                        startErfassung = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.SMBS, pg, ElseParameterId.StartErfassung, bP);
                        startSpeichern = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.SMBS, pg, ElseParameterId.StartSpeichernNetto, bP);
                        erlaubteLueckenLaenge = (int)parameterProvider.GetParameterValue(WohnsitzBereich.SMBS, pg, ElseParameterId.ErlaubteWohnsitzLueckenLaenge, bP);
                        nichtSpeicherungBisMonate = (int)parameterProvider.GetParameterValue(WohnsitzBereich.SMBS, pg, ElseParameterId.NichtSpeichernBisMonate, bP);
                        startNormaleWohnsitze = (Date?)parameterProvider.GetParameterValue(WohnsitzBereich.SMBS, pg, ElseParameterId.StartNormaleWohnsitze, bP);

                        if (startErfassung.HasValue && startSpeichern.HasValue && startNormaleWohnsitze.HasValue)
                        {
                            pruefer.AngabenSMBS = new WohnsitzParameterAngaben(WohnsitzBereich.SMBS, docId, startErfassung.Value, startErfassung.Value, dm.Heute,
                                 startSpeichern.Value, erlaubteLueckenLaenge, nichtSpeicherungBisMonate, startNormaleWohnsitze.Value, "Wohnsitz SMBS");
                            pruefer.wohnsitzParameterAngaben.Add(pruefer.AngabenSMBS);
                        }
                        #endregion
                    }
                }
            }


            return pruefer;
        }

        /// <summary>
        /// Latest StartErfassung over all built areas, e.g. Deutschland 2000-01 and Ausland 2005-03
        /// give 2005-03. Null when no area was built. The gap check therefore never starts before
        /// the area that starts last.
        /// </summary>
        public Date? StartLueckenpruefung
        {
            get
            {
                IEnumerable<Date> startDaten = wohnsitzParameterAngaben.Select(x => x.StartErfassung);
                // Select never returns null, so only the count decides here.
                if (startDaten != null && startDaten.Count() > 0)
                {
                    return startDaten.Max();
                }
                return null;
            }
        }
        /// <summary>
        /// Latest EndeErfassung over all built areas; null when none was built. This is the upper
        /// end of both checking windows.
        /// </summary>
        public Date? EndeLueckenpruefung
        {
            get
            {
                IEnumerable<Date> endDaten = wohnsitzParameterAngaben.Select(x => x.EndeErfassung);
                if (endDaten != null && endDaten.Count() > 0)
                {
                    return endDaten.Max();
                }
                return null;
            }
        }

        /// <summary>
        /// Start of the window where gaps are only warnings: the earliest StartNettospeicherung
        /// among areas with a positive allowed gap length, raised to StartLueckenpruefung if it
        /// lies before it. Example: areas with 2012-01 and 2015-06, StartLueckenpruefung 2013-01,
        /// give 2013-01.
        /// </summary>
        public Date? StartLueckenZulaessigkeit
        {
            get
            {
                IEnumerable<Date> startDaten = wohnsitzParameterAngaben.Where(x => x.ErlaubteLueckenLaenge > 0).Select(y => y.StartNettospeicherung);
                // When no area allows gaps, the start is set one month after EndeLueckenpruefung,
                // so the permissive window is empty and the whole range falls to the error window.
                Date? date = (startDaten != null && startDaten.Count() > 0) ? startDaten.Min() : (EndeLueckenpruefung.HasValue ? EndeLueckenpruefung.Value.AddMonths(1) : (Date?)null);
                if (date.HasValue && StartLueckenpruefung.HasValue && date.Value < StartLueckenpruefung.Value)
                    date = StartLueckenpruefung.Value;
                return date;
            }
        }

        /// <summary>
        /// The month before StartLueckenZulaessigkeit, e.g. 2013-01 gives 2012-12. It closes the
        /// error window that begins at StartLueckenpruefung, so the two windows meet without a
        /// shared month.
        /// </summary>
        public Date? EndeLueckenUnzulaessigkeit
        {
            get
            {
                Date? value = null;
                Date? start = StartLueckenZulaessigkeit;
                if(start.HasValue)
                {
                    value = start.Value.AddMonths(-1);
                }
                return value;
            }
        }        

        /// <summary>
        /// Areas whose StartNettospeicherung is not after EndeLueckenpruefung, in ascending order
        /// of that date. With no EndeLueckenpruefung every area is filtered out and the list is
        /// empty.
        /// </summary>
        IList<WohnsitzParameterAngaben> SpeicherbareBereicheAufsteigendNachStartNettospeicherungSortiert
        {
            get
            {
                List<WohnsitzParameterAngaben> moegliche = wohnsitzParameterAngaben.Where(x =>
                {
                    Date startSpeicherung = x.StartNettospeicherung;
                    Date? endeIgnorieren = EndeLueckenpruefung;
                    // EndeLueckenpruefung is recomputed for each element; a null end excludes the
                    // element.
                    return endeIgnorieren == null ? false : startSpeicherung <= endeIgnorieren.GetValueOrDefault();
                }).ToList();
                moegliche.Sort((x, y) =>
                {
                    return Date.Compare(x.StartNettospeicherung, y.StartNettospeicherung);
                });

                return moegliche;
            }
        }




        /// <summary>
        /// Uses the checker the document already holds for the chosen side instead of building one.
        /// Returns false and leaves both outputs null when dm or that checker is null.
        /// </summary>
        public static bool LueckenPruefung(IDocumentModel dm, bool bP, out LueckenPruefErgebnis fehler,
            out LueckenPruefErgebnis warnungen, IElseParameterProvider parameterProvider = null)
        {
            fehler = null;
            warnungen = null;

            bool result = false;
            if (dm != null)
            {
                WohnsitzLueckenPruefer pruefer = bP ? dm.WohnsitzLueckenPrueferBP : dm.WohnsitzLueckenPrueferMbP;

                if (pruefer != null)
                {
                    result = pruefer.LueckenPruefung(dm, out fehler, out warnungen);
                }
            }


            return result;
        }

        /// <summary>
        /// Returns true only after both passes ran; then fehler and warnungen are both non-null.
        /// Every false path leaves both null. The BP side reads the Deutschland list from Ue1 if
        /// present, otherwise from Ue23; the partner side exists only on Ue23.
        /// </summary>
        public bool LueckenPruefung(IDocumentModel dm, out LueckenPruefErgebnis fehler, out LueckenPruefErgebnis warnungen)
        {

            fehler = null;
            warnungen = null;

            if (dm != null)
            {
                if (IsBP)
                {
                    List<WohnsitzAuslandItem> auslandsWohnsitze = dm.AuslandsWohnsitze;

                    IWohnsitzDeutschlandModel deutschlandWohnsitze = null;
                    // Ue1 takes precedence; Ue23 is consulted only when there is no Ue1
                    // declaration.
                    if (dm.Ue1Sicherheitserklaerung != null)
                    {
                        deutschlandWohnsitze = dm.Ue1Sicherheitserklaerung.WohnsitzeDeutschland;
                    }
                    else if (dm.Ue23Sicherheitserklaerung != null)
                    {
                        deutschlandWohnsitze = dm.Ue23Sicherheitserklaerung.WohnsitzeDeutschland;
                    }

                    if (deutschlandWohnsitze != null && deutschlandWohnsitze.Wohnsitze != null && auslandsWohnsitze != null)
                    {
                        // The warning pass covers the window from StartLueckenZulaessigkeit to
                        // EndeLueckenpruefung, the error pass the window from StartLueckenpruefung
                        // to EndeLueckenUnzulaessigkeit. Both passes read the same lists and do
                        // not depend on each other.
                        warnungen = LueckenZulaessigkeitsPruefung(deutschlandWohnsitze.Wohnsitze, auslandsWohnsitze);
                        fehler = LueckenUnzulaessigkeitsPruefung(deutschlandWohnsitze.Wohnsitze, auslandsWohnsitze);

                        string docId = "1.2";
                        // Overlapping main residences are reported as warnings, never as errors.
                        warnungen.UeberlappendeHauptwohnsitze = UeberlappendeHauptwohnsitze(deutschlandWohnsitze.Wohnsitze, docId, true).ToArray();


                        return true;
                    }
                }
                else
                {
                    List<WohnsitzAuslandItem> auslandsWohnsitze = dm.LebenspartnerAuslandsWohnsitze;

                    if (dm.Ue23Sicherheitserklaerung != null)
                    {
                        var deutschlandWohnsitze = dm.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeDeutschland;

                        if (deutschlandWohnsitze != null && deutschlandWohnsitze.Wohnsitze != null && auslandsWohnsitze != null)
                        {
                            // When the partner's personal data is marked Entfaellt, no check runs
                            // and the method returns false; a null flag counts as not set.
                            var datenSchutz = dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false);
                            if (!datenSchutz)
                            {
                                warnungen = LueckenZulaessigkeitsPruefung(deutschlandWohnsitze.Wohnsitze, auslandsWohnsitze);
                                fehler = LueckenUnzulaessigkeitsPruefung(deutschlandWohnsitze.Wohnsitze, auslandsWohnsitze);

                                string docId = "2.2";
                                // The partner side uses section 2.2 for the overlap report,
                                // matching the Deutschland docId Create uses for the partner.
                                warnungen.UeberlappendeHauptwohnsitze = UeberlappendeHauptwohnsitze(deutschlandWohnsitze.Wohnsitze, docId, false).ToArray();

                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the largest allowed gap length among areas whose StartNettospeicherung is not
        /// after start, provided ende is not after EndeLueckenpruefung; otherwise 0. Example: areas
        /// (2012-01, 3) and (2016-01, 6) with start 2013-01 give 3, because only the first area has
        /// started by then.
        /// </summary>
        int GetLueckenLaenge(IList<WohnsitzParameterAngaben> bereiche, Date start, Date ende)
        {
            int result = 0;
            foreach (WohnsitzParameterAngaben angaben in bereiche)
            {
                Date bereichsStart = angaben.StartNettospeicherung;

                // EndeLueckenpruefung is evaluated again for every area; without it no area counts
                // and the result stays 0.
                if (EndeLueckenpruefung.HasValue && start >= bereichsStart)
                {
                    if (ende <= EndeLueckenpruefung.Value)
                    {
                        if (angaben.ErlaubteLueckenLaenge > result)
                            result = angaben.ErlaubteLueckenLaenge;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Warning pass. Finds gaps in the permissive window, tolerating the length from
        /// GetLueckenLaenge, then records for each area and gap which months could be offset. The
        /// result is empty unless the window has at least its start before its end.
        /// </summary>
        LueckenPruefErgebnis LueckenZulaessigkeitsPruefung(IList<WohnsitzDeutschlandItem> inlandsWohnsitze, IList<WohnsitzAuslandItem> auslandsWohnsitze)
        {
            LueckenPruefErgebnis result = new LueckenPruefErgebnis(IsBP, Document);
            if (StartLueckenZulaessigkeit.HasValue && EndeLueckenpruefung.HasValue)
            {
                if (StartLueckenZulaessigkeit.Value < EndeLueckenpruefung.Value)
                {
                    YearMonthRanges gesamtLuecken = null;
                    // FehlendeWohnsitzZeiten takes the end date before the start date.
                    YearMonthRanges luecken = DocumentModel.FehlendeWohnsitzZeiten(EndeLueckenpruefung.Value, StartLueckenZulaessigkeit.Value, inlandsWohnsitze, auslandsWohnsitze, GetLueckenLaenge(wohnsitzParameterAngaben, StartLueckenZulaessigkeit.Value, EndeLueckenpruefung.Value), out gesamtLuecken);
                    // In the final check the returned gaps are used, otherwise the ranges
                    // delivered through gesamtLuecken.
                    YearMonthRanges verwendeteLuecken = (Document != null && Document.IsFinalCheck) ? luecken : gesamtLuecken; 

                    result.Luecken = result.Luecken.Union(verwendeteLuecken);

                    if(verwendeteLuecken.Count > 0)
                    {
                        foreach (WohnsitzParameterAngaben angaben in wohnsitzParameterAngaben)
                        {
                            // Areas whose capture range is inverted are skipped entirely.
                            if (angaben.StartErfassung <= angaben.EndeErfassung)
                            {
                                YearMonthRanges bereich = new YearMonthRanges(angaben.StartErfassung, angaben.EndeErfassung);
                                YearMonthRanges zugehoerigeLuecken = new YearMonthRanges();
                                int erlaubteLueckenlaenge = angaben.ErlaubteLueckenLaenge;

                                // Only areas that allow gaps get a net-storage range; for the
                                // others inderZugehoerigkeit stays empty, so only residences can
                                // offset their gaps.
                                if (erlaubteLueckenlaenge > 0)
                                {
                                    zugehoerigeLuecken.Add(angaben.StartNettospeicherung, angaben.EndeErfassung);
                                }

                                foreach (YearMonthRange luecke in verwendeteLuecken)
                                {
                                    YearMonthRanges aktuelleLuecke = new YearMonthRanges();
                                    aktuelleLuecke.Add(new YearMonthRange(luecke.From, luecke.To));

                                    // The part of the gap that residences of this area could fill,
                                    // because it lies inside the area's capture range.
                                    YearMonthRanges ausgeglichen = bereich.Intersection(aktuelleLuecke);

                                    YearMonthRanges inderZugehoerigkeit = new YearMonthRanges();

                                    if(erlaubteLueckenlaenge > 0)
                                    {
                                        inderZugehoerigkeit = zugehoerigeLuecken.Intersection(aktuelleLuecke);
                                        // Supplementary entries count only when the whole gap lies
                                        // inside the net-storage range. Example: gap 2019-03 to
                                        // 2019-05 against range 2019-04 onward intersects in
                                        // 2019-04 to 2019-05, which differs from the gap, so
                                        // nothing is credited.
                                        if(!inderZugehoerigkeit.Equals(aktuelleLuecke))
                                        {
                                            inderZugehoerigkeit = new YearMonthRanges();
                                        }
                                    }

                                    // One AusgleichsMoeglichkeit is added per area and gap that
                                    // can be offset in at least one way.
                                    if (ausgeglichen.Count > 0 || inderZugehoerigkeit.Count > 0)
                                    {
                                        AusgleichsMoeglichkeit moeglichkeit = new AusgleichsMoeglichkeit(angaben.Bereich, angaben.DocId, IsBP);
                                        moeglichkeit.LueckenDurchWohnsitzeAusgeglichen = ausgeglichen;
                                        moeglichkeit.LueckenDurchErgaenzendeAngabenAusgeglichen = inderZugehoerigkeit;
                                        result.AddAusgleichsmoeglichkeit(moeglichkeit);
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Error pass. Every missing month in the window from StartLueckenpruefung to
        /// EndeLueckenUnzulaessigkeit is a gap, since the tolerated length is 0. Each gap is
        /// matched against every area's capture range, and only residences can offset it.
        /// </summary>
        LueckenPruefErgebnis LueckenUnzulaessigkeitsPruefung(IList<WohnsitzDeutschlandItem> inlandsWohnsitze, IList<WohnsitzAuslandItem> auslandsWohnsitze)
        {
            LueckenPruefErgebnis result = new LueckenPruefErgebnis(IsBP, Document);
            Date? start = StartLueckenpruefung;
            Date? ende = EndeLueckenUnzulaessigkeit;
            // A window whose start is after its end, for example when StartLueckenZulaessigkeit
            // equals StartLueckenpruefung, gives an empty result.
            if (start.HasValue && ende.HasValue && start.Value <= ende.Value)
            {
                YearMonthRanges gesamtLuecken = null;
                // Unlike the warning pass, the returned gaps are used regardless of IsFinalCheck.
                YearMonthRanges luecken = DocumentModel.FehlendeWohnsitzZeiten(ende.Value, start.Value, inlandsWohnsitze, auslandsWohnsitze, 0, out gesamtLuecken);
                result.Luecken = result.Luecken.Union(luecken);

                if (luecken.Count > 0)
                {
                    foreach (WohnsitzParameterAngaben parameter in wohnsitzParameterAngaben)
                    {
                        YearMonthRanges bereich = new YearMonthRanges(parameter.StartErfassung, parameter.EndeErfassung);

                        foreach (YearMonthRange luecke in luecken)
                        {
                            YearMonthRanges aktuelleLuecke = new YearMonthRanges(luecke.From, luecke.To);
                            YearMonthRanges ausgeglichen = bereich.Intersection(aktuelleLuecke);
                            if (ausgeglichen.Count > 0)
                            {
                                AusgleichsMoeglichkeit moeglichkeit = new AusgleichsMoeglichkeit(parameter.Bereich, parameter.DocId, IsBP);
                                moeglichkeit.LueckenDurchWohnsitzeAusgeglichen = ausgeglichen;
                                // Supplementary entries never offset gaps in this window, so this
                                // range is always empty.
                                moeglichkeit.LueckenDurchErgaenzendeAngabenAusgeglichen = new YearMonthRanges();
                                result.AddAusgleichsmoeglichkeit(moeglichkeit);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true if any area that allows gaps has a gap longer than its own allowed length.
        /// Each such area is checked from its StartNettospeicherung, but not before
        /// StartLueckenZulaessigkeit, up to EndeLueckenpruefung. Example: StartNettospeicherung
        /// 2010-01 and StartLueckenZulaessigkeit 2013-01 check 2013-01 to the end.
        /// </summary>
        public bool HatLueckenGemaessVerfuegung(IList<WohnsitzDeutschlandItem> inlandsWohnsitze, IList<WohnsitzAuslandItem> auslandsWohnsitze)
        {
            LueckenPruefErgebnis result = new LueckenPruefErgebnis(IsBP, Document);
            Date? ende = EndeLueckenpruefung;
            if (StartLueckenZulaessigkeit.HasValue && EndeLueckenpruefung.HasValue)
            {
                if (StartLueckenZulaessigkeit.Value < EndeLueckenpruefung.Value && ende.HasValue)
                {
                    foreach (WohnsitzParameterAngaben angaben in wohnsitzParameterAngaben)
                    {
                        Date? start = angaben.StartNettospeicherung;

                        // Lifted comparison; start always has a value here because it comes from a
                        // non-nullable date.
                        if (start < StartLueckenZulaessigkeit.Value)
                        {
                            start = StartLueckenZulaessigkeit;
                        }

                        if (angaben.ErlaubteLueckenLaenge > 0 && start.HasValue && start.Value >= StartLueckenZulaessigkeit.Value && start.Value <= ende.Value)
                        {
                            YearMonthRanges luecken = null;
                            // Here the return value, not the out value, is collected, the reverse
                            // of the warning pass.
                            YearMonthRanges gesamtLuecken = DocumentModel.FehlendeWohnsitzZeiten(ende.Value, start.Value, inlandsWohnsitze, auslandsWohnsitze, angaben.ErlaubteLueckenLaenge, out luecken);
                            result.Luecken = result.Luecken.Union(gesamtLuecken);
                        }
                    }
                }
            }
            return result.Luecken.Count > 0;
        }

        /// <summary>
        /// A Deutschland item takes the flag from its parent model if that is an
        /// IWohnsitzDeutschlandModel; a foreign item carries its own flag. Any other object gives
        /// false.
        /// </summary>
        public static bool IstLebensPartnerWohnsitz(object instance)
        {
            IModelItem item = instance as IModelItem;
            bool value = false;
            if (item is WohnsitzDeutschlandItem)
            {
                value = item.ParentModel is IWohnsitzDeutschlandModel ? ((IWohnsitzDeutschlandModel)item.ParentModel).IstLebenspartnerWohnsitz : false;
            }
            else if (item is WohnsitzAuslandItem)
            {
                value = ((WohnsitzAuslandItem)item).IstLebenspartnerWohnsitz;
            }

            return value;
        }

        /// <summary>
        /// True when a BP residence starts before the first month of normal residences; Von is
        /// compared if set, else Bis. Returns false for partner items, for items without dates,
        /// without a checker, outside Ue2Erg or Ue3Erg, or without a start month. Example: Von
        /// 2010-05 with start 2012-01 gives true.
        /// </summary>
        public static bool WohnsitzVorNormalenWohnsitzen(object instance)
        {
            IModelItem item = instance as IModelItem;
            IDatumsBereich datumsBereich = instance as IDatumsBereich;
            if (item != null && datumsBereich != null)
            {
                if (datumsBereich.VonDatum != null || datumsBereich.BisDatum != null)
                {
                    // Only the BP side is classified; partner residences always give false.
                    bool bP = !IstLebensPartnerWohnsitz(item);
                    if (bP)
                    {
                        WohnsitzLueckenPruefer pruefer = DocumentModel.GetWohnsitzLueckenPruefer(item.ParentModel, bP);
                        if (pruefer != null && pruefer.HatMADErgAngaben)
                        {
                            Date? startNormaleWohnsitze = pruefer.GetStartNormaleWohnsitze(instance);
                            if (startNormaleWohnsitze != null)
                            {
                                YearMonth normaleWohnsitze = new YearMonth(startNormaleWohnsitze.Value);
                                if (datumsBereich.VonDatum != null)
                                {
                                    return datumsBereich.VonDatum.Value < normaleWohnsitze;
                                }
                                else if (datumsBereich.BisDatum != null)
                                {
                                    return datumsBereich.BisDatum.Value < normaleWohnsitze;
                                }
                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counterpart of WohnsitzVorNormalenWohnsitzen, but Bis is checked first and the default
        /// is true. A range 2010-05 to 2013-02 with start 2012-01 is therefore both before (by Von)
        /// and in normal residences (by Bis).
        /// </summary>
        public static bool WohnsitzInNormalenWohnsitzen(object instance)
        {
            IModelItem item = instance as IModelItem;
            IDatumsBereich datumsBereich = instance as IDatumsBereich;
            if (item != null && datumsBereich != null)
            {
                if (datumsBereich.VonDatum != null || datumsBereich.BisDatum != null)
                {
                    bool bP = !IstLebensPartnerWohnsitz(item);
                    if (bP)
                    {
                        WohnsitzLueckenPruefer pruefer = DocumentModel.GetWohnsitzLueckenPruefer(item.ParentModel, bP);
                        if (pruefer != null && pruefer.HatMADErgAngaben)
                        {
                            Date? startNormaleWohnsitze = pruefer.GetStartNormaleWohnsitze(instance);
                            if (startNormaleWohnsitze != null)
                            {
                                YearMonth normaleWohnsitze = new YearMonth(startNormaleWohnsitze.Value);
                                if (datumsBereich.BisDatum != null)
                                {
                                    return datumsBereich.BisDatum.Value >= normaleWohnsitze;
                                }
                                else if (datumsBereich.VonDatum != null)
                                {
                                    return datumsBereich.VonDatum.Value >= normaleWohnsitze;
                                }
                            }

                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Splits one residence range at the start month of normal residences into a part before
        /// and a part from that month on. Unlike the two helpers above, this one also runs for
        /// partner items. Both outputs stay null when the item has no dates or no checker exists.
        /// </summary>
        public static void SplitWohnsitzZeitraum(object instance, out YearMonthPair vorNormalenWohnsitzen, out YearMonthPair inNormalenWohnsitzen)
        {
            vorNormalenWohnsitzen = null;
            inNormalenWohnsitzen = null;

            IModelItem item = instance as IModelItem;
            IDatumsBereich datumsBereich = instance as IDatumsBereich;
            if (item != null && datumsBereich != null)
            {
                if (datumsBereich.VonDatum != null || datumsBereich.BisDatum != null)
                {
                    bool bP = !IstLebensPartnerWohnsitz(item);
                    WohnsitzLueckenPruefer pruefer = DocumentModel.GetWohnsitzLueckenPruefer(item.ParentModel, bP);
                    if (pruefer != null)
                    {
                        if (pruefer.HatMADErgAngaben)
                        {
                            Date? startNormaleWohnsitze = pruefer.GetStartNormaleWohnsitze(instance);
                            if (startNormaleWohnsitze.HasValue)
                            {
                                YearMonth start = new YearMonth(startNormaleWohnsitze.Value);
                                // Upper bound for the part before normal residences, so the two
                                // parts do not share the start month.
                                YearMonth monatVorNormalemWohnsitz = start.AddMonths(-1);
                                YearMonth? von = null;
                                YearMonth? bis = null;
                                YearMonth? von2 = null;
                                YearMonth? bis2 = null;
                                // When both dates are set, the Bis block below runs after this one
                                // and overwrites one of the two parts. Example: Von 2010-05, Bis
                                // 2013-02, start 2012-01: this block fills von and bis, the Bis
                                // block then fills von2 from the start month and bis2 with
                                // 2013-02.
                                if (datumsBereich.VonDatum != null)
                                {
                                    if (datumsBereich.VonDatum < start)
                                    {
                                        von = datumsBereich.VonDatum;
                                        bis = YearMonth.ReduceToMax(datumsBereich.BisDatum, monatVorNormalemWohnsitz);
                                    }
                                    else
                                    {
                                        von2 = datumsBereich.VonDatum;
                                        bis2 = datumsBereich.BisDatum;
                                    }
                                }
                                // With only Bis set and Bis before the start, the before part is
                                // (null, Bis) and the in part stays empty.
                                if (datumsBereich.BisDatum != null)
                                {
                                    if (datumsBereich.BisDatum >= start)
                                    {
                                        von2 = YearMonth.GrowToMin(datumsBereich.VonDatum, start);
                                        bis2 = datumsBereich.BisDatum;
                                    }
                                    else
                                    {
                                        von = datumsBereich.VonDatum;
                                        bis = datumsBereich.BisDatum;
                                    }
                                }

                                vorNormalenWohnsitzen = new YearMonthPair(von, bis);
                                inNormalenWohnsitzen = new YearMonthPair(von2, bis2);
                            }
                            else
                            {
                                // Without a start month the whole range counts as inside normal
                                // residences.
                                inNormalenWohnsitzen = new YearMonthPair(datumsBereich.VonDatum, datumsBereich.BisDatum);
                            }
                        }
                        else
                        {
                            // Outside Ue2Erg and Ue3Erg no split happens and the whole range
                            // counts as inside normal residences.
                            inNormalenWohnsitzen = new YearMonthPair(datumsBereich.VonDatum, datumsBereich.BisDatum);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list of section numbers whose supplementary entries may explain the findings,
        /// picks the existing supplementary items with those numbers and composes the display text.
        /// For overlaps only the Deutschland section counts; for gaps each built area that allows
        /// gaps. Returns null when there is no document.
        /// </summary>
        public ErgaenzendeAngabenSammler GetWohnsitzErgaenzendeAngaben(LueckenPruefErgebnis ergebnis, bool bHauptwohnsitzUeberlappungen = false)
        {
            var moeglich = new List<string>();
            ErgaenzendeAngabenSammler angaben = null;
            if (Document != null)
            {
                if (bHauptwohnsitzUeberlappungen)
                {
                    if (IsBP)
                    {
                        moeglich.Add("1.2");
                    }
                    else
                    {
                        moeglich.Add("2.2");
                    }
                }
                else
                {
                    if (IsBP)
                    {
                        if (AngabenDeutschland != null && AngabenDeutschland.ErlaubteLueckenLaenge > 0)
                        {
                            moeglich.Add("1.2");

                        }
                        if (AngabenAusland != null && AngabenAusland.ErlaubteLueckenLaenge > 0)
                        {
                            moeglich.Add("1.3");

                        }
                        if (AngabenSMBS != null && AngabenSMBS.ErlaubteLueckenLaenge > 0)
                        {
                            // The SMBS section number is asked from the document, as in Create.
                            moeglich.Add(Document.GetBeziehungInStaatenDocument(true));

                        }
                    }
                    else
                    {
                        if (AngabenDeutschland != null && AngabenDeutschland.ErlaubteLueckenLaenge > 0)
                        {
                            moeglich.Add("2.2");

                        }
                        if (AngabenAusland != null && AngabenAusland.ErlaubteLueckenLaenge > 0)
                        {
                            moeglich.Add("2.3");

                        }
                        if (AngabenSMBS != null && AngabenSMBS.ErlaubteLueckenLaenge > 0)
                        {
                            moeglich.Add(Document.GetBeziehungInStaatenDocument(false));
                        }
                    }
                }

                List<ErgaenzendeAngabenItem> vorhanden = new List<ErgaenzendeAngabenItem>();
                if (Document.ErgaenzendeAngaben != null && Document.ErgaenzendeAngaben.ErgaenzendeAngaben != null)
                {
                    // An item is kept only if its Nummer matches one of the collected section
                    // numbers exactly.
                    vorhanden = Document.ErgaenzendeAngaben.ErgaenzendeAngaben.Where(x => moeglich.Contains(x.Nummer)).ToList();
                    vorhanden.Sort(ErgaenzendeAngabenItem.CompareForReport);
                }

                // Titles are the distinct numbers of the kept items in their sorted order; an
                // empty list gives an empty title list.
                string[] titel = vorhanden.Select(x => x.Nummer).Distinct().ToArray();

                // Without supplementary entries in the document the placeholder "???" stands for
                // their DocumentId.
                string anzeigeText = string.Format(Resources.const_EA_Pruefen,
                    Document.ErgaenzendeAngaben?.DocumentId ?? "???", CSUtils.Concat(", ", Resources.const_oder, titel),
                    IsBP ? Resources.const_Antragsteller : Resources.const_Partner);

                // The closing sentence depends only on whether overlaps or gaps are reported.
                anzeigeText += bHauptwohnsitzUeberlappungen ? Resources.const_Sachverhalt_Hauptwohnsitz_Ueberlappungen : Resources.const_Sachverhalt_Wohnsitz_Luecken;

                angaben = new ErgaenzendeAngabenSammler(moeglich.ToArray(), vorhanden, Document.ErgaenzendeAngaben?.DocumentId, anzeigeText, IsBP);
            }

            return angaben;
        }

        /// <summary>
        /// Reads a parameter for this checker's side with the provider's person group; null when no
        /// provider is set.
        /// </summary>
        public object GetParameterValue(WohnsitzBereich bereich, ElseParameterId parameterId)
        {
            object value = null;
            if (ParameterProvider != null)
            {
                return ParameterProvider.GetParameterValue(bereich, ParameterProvider.DokumentPersonenGruppe, parameterId, IsBP);
            }

            return value;
        }

        /// <summary>
        /// A null parameter set counts as inactive.
        /// </summary>
        public bool IsWohnsitzbereichAktiv(WohnsitzParameterAngaben angaben)
        {
            if (angaben == null)
            {
                return false;
            }

            return IsWohnsitzbereichAktiv(angaben.Bereich);
        }

        /// <summary>
        /// An area is active unless its section's Keine flag is true; a null flag counts as active.
        /// With Ue1 only the BP side can be active, and Ue1 is preferred over Ue23. Areas not
        /// listed in the switches, and documents without either declaration, give false.
        /// </summary>
        public bool IsWohnsitzbereichAktiv(WohnsitzBereich bereich)
        {
            bool value = false;
            if (Document != null)
            {
                if (Document.Ue1Sicherheitserklaerung != null)
                {
                    if (IsBP)
                    {
                        switch (bereich)
                        {
                            case WohnsitzBereich.Deutschland:
                                value = !Document.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.Ausland:
                                value = !Document.Ue1Sicherheitserklaerung.WohnsitzeAusland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.SMBS:
                                value = !Document.Ue1Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP.Keine.GetValueOrDefault(false);
                                break;
                        }
                    }
                }
                else if (Document.Ue23Sicherheitserklaerung != null)
                {
                    if (IsBP)
                    {
                        switch (bereich)
                        {
                            case WohnsitzBereich.Deutschland:
                                value = !Document.Ue23Sicherheitserklaerung.WohnsitzeDeutschland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.Ausland:
                                value = !Document.Ue23Sicherheitserklaerung.WohnsitzeAusland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.SMBS:
                                value = !Document.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP.Keine.GetValueOrDefault(false);
                                break;
                        }
                    }
                    else
                    {
                        switch (bereich)
                        {
                            case WohnsitzBereich.Deutschland:
                                value = !Document.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeDeutschland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.Ausland:
                                value = !Document.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland.Keine.GetValueOrDefault(false);
                                break;
                            case WohnsitzBereich.SMBS:
                                value = !Document.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeMbP.Keine.GetValueOrDefault(false);
                                break;
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Builds a string from the main Deutschland residences and all foreign residences, each as
        /// Von-Bis with "_" for a missing date. Sorting each part makes the result independent of
        /// entry order; non-main domestic residences do not affect it.
        /// </summary>
        static string CreateWohnsitzHash(IList<WohnsitzDeutschlandItem> inlandsWohnsitze, IList<WohnsitzAuslandItem> auslandsWohnsitze)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("D:");
            if (inlandsWohnsitze != null)
            {
                List<string> datesInland = new List<string>();
                foreach (WohnsitzDeutschlandItem item in inlandsWohnsitze)
                {
                    if (item.Hauptwohnung.GetValueOrDefault(false))
                    {
                        string hash = string.Format("{0}-{1}",
                            item.VonDatum.HasValue ? item.VonDatum.Value.ToShortString() : "_",
                            item.BisDatum.HasValue ? item.BisDatum.Value.ToShortString() : "_");
                        datesInland.Add(hash);
                    }
                }
                datesInland.Sort();
                sb.Append(CSUtils.Join(",", datesInland.ToArray()));
            }
            sb.Append("A:");
            if (auslandsWohnsitze != null)
            {
                List<string> datesAusland = new List<string>();
                foreach (WohnsitzAuslandItem item in auslandsWohnsitze)
                {
                    string hash = string.Format("{0}-{1}",
                        item.VonDatum.HasValue ? item.VonDatum.Value.ToShortString() : "_",
                        item.BisDatum.HasValue ? item.BisDatum.Value.ToShortString() : "_");
                    datesAusland.Add(hash);
                }
                datesAusland.Sort();
                sb.Append(CSUtils.Join(",", datesAusland.ToArray()));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Compares every pair of main residences with both dates set and reports the pairs whose
        /// intersection breaks one of three rules, grouped by MonthDelta of the intersection
        /// ranges. Residences without a start or end date are never compared.
        /// </summary>
        public static IList<HauptwohnsitzUeberlappung> UeberlappendeHauptwohnsitze(IList<WohnsitzDeutschlandItem> inlandsWohnsitze, string docId, bool isBP)
        {
            List<Tuple<WohnsitzDeutschlandItem, YearMonthRanges>> list = new List<Tuple<WohnsitzDeutschlandItem, YearMonthRanges>>();

            for (int i = 0; i < inlandsWohnsitze.Count; i++)
            {
                WohnsitzDeutschlandItem item = inlandsWohnsitze[i];
                if (item.Hauptwohnung.GetValueOrDefault())
                {
                    if (item.VonDatum != null && item.BisDatum != null)
                    {
                        // Both dates are known here, so the MinValue and MaxValue fallbacks are
                        // not reached.
                        YearMonth von = item.VonDatum ?? YearMonth.MinValue;
                        YearMonth bis = item.BisDatum ?? YearMonth.MaxValue;
                        YearMonthRanges zeitraum = new YearMonthRanges(von, bis);
                        list.Add(new Tuple<WohnsitzDeutschlandItem,YearMonthRanges>(item, zeitraum));
                    }
                }
            }

            list.Sort((x, y) =>
            {
                // Sorts by the From of each entry's first range, so within a pair the item at j
                // never starts before the item at i.
                return YearMonth.Compare(x.Item2[0].From, y.Item2[0].From);
            });


            List<HauptwohnsitzUeberlappung> ueberlappungen = new List<HauptwohnsitzUeberlappung>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i; j < list.Count; j++)
                {
                    if (i != j)
                    {
                        YearMonthRanges zeitraeme = list[i].Item2;
                        YearMonthRanges zeitraeme2 = list[j].Item2;
                        YearMonthRanges inter = zeitraeme.Intersection(zeitraeme2);
                        if (inter.Count > 0)
                        {
                            // Any shared range with MonthDelta above 1 is always reported.
                            if (inter.Where(x => x.MonthDelta > 1).Any())
                            {
                                ueberlappungen.Add(new HauptwohnsitzUeberlappung(list[j].Item1, list[i].Item1, inter, docId, isBP));
                            }
                        }
                        if (inter.Count > 0)
                        {
                            if (inter.Where(x => x.MonthDelta == 1).Any())
                            {
                                bool ok = true;
                                foreach(var r in inter)
                                {
                                    // A MonthDelta 1 overlap is accepted only if every shared
                                    // range matches both residences' full Von and Bis exactly.
                                    if(!Object.Equals(r.From, list[i].Item1.VonDatum) ||
                                        !Object.Equals(r.To, list[i].Item1.BisDatum) ||
                                        !Object.Equals(r.From, list[j].Item1.VonDatum) ||
                                        !Object.Equals(r.To, list[j].Item1.BisDatum))
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                if(!ok)
                                    ueberlappungen.Add(new HauptwohnsitzUeberlappung(list[j].Item1, list[i].Item1, inter, docId, isBP));
                            }
                        }
                        if (inter.Count > 0)
                        {
                            if (inter.Where(x => x.MonthDelta == 0).Any())
                            {
                                bool ok = true;
                                foreach(var r in inter)
                                {
                                    // A MonthDelta 0 overlap is accepted when each residence
                                    // shares the range's From or its To. Example: A 2010-01 to
                                    // 2012-06 and B 2012-06 to 2015-01 share 2012-06; that is B's
                                    // start and A's end, so under this rule the pair is not
                                    // reported.
                                    if((!Object.Equals(r.From, list[i].Item1.VonDatum) && !Object.Equals(r.To, list[i].Item1.BisDatum)) ||
                                        (!Object.Equals(r.From, list[j].Item1.VonDatum) && !Object.Equals(r.To, list[j].Item1.BisDatum)))
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                if(!ok)
                                    ueberlappungen.Add(new HauptwohnsitzUeberlappung(list[j].Item1, list[i].Item1, inter, docId, isBP));
                            }
                        }
                    }
                }

            // Orders the results by the start of the later-sorted residence of each pair, treating
            // a missing start as the earliest month.
            ueberlappungen.Sort((x,y)=>
            {
                return YearMonth.Compare(x.Wohnsitz1.VonDatum ?? YearMonth.MinValue, y.Wohnsitz1.VonDatum ?? YearMonth.MinValue);
            });

            return ueberlappungen;
        }

          
    }
}
