/*
 * Collects the result of a residence-gap check for either the applicant or the partner: the
 * missing month ranges, compensation options keyed by DocId, and pairs of overlapping main
 * residences. The constructor finds the root model once, and ReplaceDocIDs later uses it to fill
 * the document-id placeholders in the resource message templates. The Get…Meldung methods turn the
 * stored data into validation texts. Their final-check variants also name the documents whose
 * additional entries could close the gap. GetKombinierteAusgleichsmoeglichkeiten builds every
 * subset of the options through Permutate and reduces them to non-overlapping month ranges, while
 * Title and SortKey serve the failure list.
 */
using Else.Base.Types;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Else.Base.Model;
using Else.Base.Utils;

using Else.Model.Interfaces;
using Else.Model.Models;

using Else.ResourceLib.Properties;

namespace Else.Model.WohnsitzRechner
{
    /// <summary>
    /// Luecken and UeberlappendeHauptwohnsitze are assigned from outside; options only enter
    /// through AddAusgleichsmoeglichkeit, which merges entries that share a DocId.
    /// </summary>
    public class LueckenPruefErgebnis : IFailureInfoProvider
    {
        public LueckenPruefErgebnis(bool isBP, IModel instance)
        {
            this.rootModel = instance;
            // Climbs the ParentModel chain so rootModel ends at the topmost model; a null instance
            // leaves rootModel null.
            while (this.rootModel != null && this.rootModel.ParentModel != null)
            {
                this.rootModel = this.rootModel.ParentModel;
            }
            // Starts empty, so the gap messages return nothing until a caller assigns or fills
            // Luecken.
            this.Luecken = new YearMonthRanges();
            this.IsBP = isBP;
        }

        /// <summary>
        /// Liefert den Text für die Fehlermeldung im Validierungsfenster zurück.
        /// Auf Basis der Daten, welche in diesem Ergebnis-Wrapper gespeichert sind.
        /// </summary>
        /// <param name="isBP"></param>
        /// <returns></returns>
        public string GetMeldung(bool isBP, bool isFinalCheck)
        {
            var sb = new StringBuilder();
            // With no gaps the result is an empty string, whatever isFinalCheck says.
            if (this.Luecken.Count > 0)
            {
                // The template is chosen by the isBP argument, not the IsBP property;
                // ReplaceDocIDs fills its document-id placeholders.
                sb.Append(isBP ? ReplaceDocIDs(Resources.validation_fehlende_Wohnsitzzeitraeume, this.rootModel, isBP) : ReplaceDocIDs(Resources.validation_fehlende_Lebenspartnerwohnsitzzeitraeume, this.rootModel, isBP));
                sb.AppendLine();
                sb.Append(this.Luecken.ToString());
                if (isFinalCheck)
                {
                    // Only options with months closable by additional entries are listed, each as
                    // its DocId followed by those months in parentheses.
                    var ausgleich = this.Ausgleichsmoeglichgkeiten.Where(x => x.LueckenDurchErgaenzendeAngabenAusgeglichen.Count > 0);
                    List<string> tmp = new List<string>();
                    foreach (var a in ausgleich)
                    {
                        string txt = $"{a.DocId} ({a.LueckenDurchErgaenzendeAngabenAusgeglichen.ToString()})";
                        tmp.Add(txt);
                    }

                    // The hint line is appended only when at least one such option exists;
                    // CSUtils.Concat joins the entries with commas and the const_oder word.
                    if (tmp.Count() > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat("({0})", string.Format(Resources.const_moegliche_ergaenzende_Angaben, CSUtils.Concat(", ", Resources.const_oder, tmp.ToArray())));
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each overlapping pair gets its own block, with blocks separated by a blank line; on
        /// final check the DocIds of all pairs' options are gathered without duplicates and named
        /// once at the end.
        /// </summary>
        public string GetUeberlappendeHauptwohnsitzMeldung(bool isBP, bool isFinalCheck)
        {
            var sb = new StringBuilder();
            List<string> docIds = new List<string>();
            if (this.HasUeberlappendeHauptwohnsitze)
            {
                foreach (var h in this.UeberlappendeHauptwohnsitze)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.AppendLine(string.Format(Resources.validation_Hauptwohnsitze_ueberlappen, h.Wohnsitz1.InstanceName, h.Wohnsitz2.InstanceName));
                    sb.Append(h.Ueberlappungen.ToString());
                    if (isFinalCheck)
                    {
                        foreach (var ma in h.Ausgleichsmoeglichgkeiten)
                        {
                            // Keeps the first-seen order while skipping DocIds already listed by
                            // an earlier pair.
                            if (!docIds.Contains(ma.DocId))
                                docIds.Add(ma.DocId);
                        }
                    }
                }
                if (isFinalCheck && docIds.Count() > 0)
                {
                    sb.AppendLine();
                    sb.AppendFormat("({0})", string.Format(Resources.const_moegliche_ergaenzende_Angaben, CSUtils.Concat(", ", Resources.const_oder, docIds.ToArray())));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Liefert die korrigierten Fehlermeldungen im Validierungsfenster zurück, 
        /// welche auf Basis der Daten, welche in diesem Ergebnis-Wrapper gespeichert sind, durchgeführt worden sind.
        /// </summary>
        public string[] GetAuskombinierteMeldungen(bool isBP, bool isFinalCheck)
        {
            // Unlike GetMeldung, this yields one message per combined option, each listing only
            // the months that combination accounts for; with no gaps the array is empty.
            var result = new List<string>();
            if (this.Luecken.Count > 0)
            {
                // true selects the ranges closable by additional entries, not the ones closable by
                // other residences.
                var ausgleichsmöglichkeiten = this.GetKombinierteAusgleichsmoeglichkeiten(true);
                if (ausgleichsmöglichkeiten != null)
                {
                    foreach (var a in ausgleichsmöglichkeiten)
                    {
                        var sb = new StringBuilder();
                        sb.Append(isBP ? ReplaceDocIDs(Resources.validation_fehlende_Wohnsitzzeitraeume, this.rootModel, isBP) : ReplaceDocIDs(Resources.validation_fehlende_Lebenspartnerwohnsitzzeitraeume, this.rootModel, isBP));
                        sb.AppendLine();
                        sb.Append(a.LueckenDurchErgaenzendeAngabenAusgeglichen.ToString());
                        if (isFinalCheck)
                        {
                            // The hint uses the combined option's DocIds collection, so each
                            // message names only its own documents.
                            if (a.DocIds != null && a.DocIds.Count() > 0)
                            {
                                sb.AppendLine();
                                sb.AppendFormat("({0})", string.Format(Resources.const_moegliche_ergaenzende_Angaben, CSUtils.Concat(", ", Resources.const_oder, a.DocIds.ToArray())));
                            }
                        }
                        result.Add(sb.ToString());
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Liefert die korrigierten Fehlermeldungen im Validierungsfenster zurück, 
        /// welche auf Basis der Daten, welche in diesem Ergebnis-Wrapper gespeichert sind, durchgeführt worden sind.
        /// </summary>
        public string[] GetAuskombinierteUeberlappendeHauptwohnsitzMeldungen(bool isBP, bool isFinalCheck)
        {
            var result = new List<string>();
            if (this.HasUeberlappendeHauptwohnsitze)
            {
                // A single StringBuilder collects every overlapping pair, so the returned array
                // holds at most one message.
                var sb = new StringBuilder();
                foreach (var h in this.UeberlappendeHauptwohnsitze)
                {
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.AppendLine(string.Format(Resources.validation_Hauptwohnsitze_ueberlappen, h.Wohnsitz1.InstanceName, h.Wohnsitz2.InstanceName));
                    sb.Append(h.Ueberlappungen.ToString());
                }
                if (isFinalCheck)
                {
                    // Flattens the DocIds of every pair's options and removes duplicates before
                    // naming them once.
                    var docIds = UeberlappendeHauptwohnsitze.SelectMany(x => x.Ausgleichsmoeglichgkeiten).SelectMany(x => x.DocIds).Distinct();
                    if (docIds != null && docIds.Count() > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat("({0})", string.Format(Resources.const_moegliche_ergaenzende_Angaben, CSUtils.Concat(", ", Resources.const_oder, docIds.ToArray())));

                    }
                }
                result.Add(sb.ToString());
            }
            return result.ToArray();
        }

        /// <summary>
        /// Merges the months of every option with the given DocId across all overlapping pairs into
        /// one range set and returns its text; the DocId match uses string.Equals, so case must
        /// match.
        /// </summary>
        public string GetAlleHauptwohnsitzUeberlappungenDurchErgaenzendeAngabenAusgeglichen(string docId)
        {
            YearMonthRanges result = new YearMonthRanges();

            if (this.HasUeberlappendeHauptwohnsitze)
            {
                foreach (var h in this.UeberlappendeHauptwohnsitze)
                {
                    if (h.Ausgleichsmoeglichgkeiten != null && h.Ausgleichsmoeglichgkeiten.Count() > 0)
                    {
                        foreach (var am in h.Ausgleichsmoeglichgkeiten)
                        {
                            if (am.DocId.Equals(docId))
                                result.AddRange(am.UeberlappungenDurchErgaenzendeAngabenAusgeglichen);
                        }
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns each (DocId, Bereich) pair once, in first-seen order across all overlapping
        /// pairs and their options.
        /// </summary>
        public List<AusgleichsMoeglichkeit.BereichId> GetAlleHauptwohnsitzUeberlappungenBereiche()
        {
            var result = new List<AusgleichsMoeglichkeit.BereichId>();
            if (this.HasUeberlappendeHauptwohnsitze)
            {
                foreach (var h in this.UeberlappendeHauptwohnsitze)
                {
                    if (h.Ausgleichsmoeglichgkeiten != null && h.Ausgleichsmoeglichgkeiten.Count() > 0)
                    {
                        foreach (var am in h.Ausgleichsmoeglichgkeiten)
                        {
                            foreach (var id in am.bereichIds)
                            {
                                bool found = false;
                                foreach (var d in result)
                                {
                                    // An entry counts as a duplicate only when both DocId and
                                    // Bereich match an entry already in result.
                                    if (id.DocId.Equals(d.DocId))
                                    {
                                        if (id.Bereich.Equals(d.Bereich))
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (!found)
                                    result.Add(id);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Liefert alle Kombinationen der Ausgleichsmöglichkeiten 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AusgleichsMoeglichkeit> GetKombinierteAusgleichsmoeglichkeiten(bool ergaenzendeAngaben)
        {
            // The flag picks which of the two range sets the combination works on; getYmr and
            // setYmr keep the rest of the method independent of that choice.
            Func<AusgleichsMoeglichkeit, YearMonthRanges> getYmr = (AusgleichsMoeglichkeit x) =>
            {
                return ergaenzendeAngaben ? x.LueckenDurchErgaenzendeAngabenAusgeglichen : x.LueckenDurchWohnsitzeAusgeglichen;
            };

            Action<AusgleichsMoeglichkeit, YearMonthRanges> setYmr = (AusgleichsMoeglichkeit x, YearMonthRanges v) =>
            {
                if (ergaenzendeAngaben)
                    x.LueckenDurchErgaenzendeAngabenAusgeglichen = v;
                else
                    x.LueckenDurchWohnsitzeAusgeglichen = v;
            };
            
            var lst = new List<AusgleichsMoeglichkeit>();
            var result = new Dictionary<string, List<AusgleichsMoeglichkeit>>();

            // Fills result with every non-empty subset of the options, keyed by the joined DocIds;
            // three options A, B and C give seven keys.
            LueckenPruefErgebnis.Permutate<AusgleichsMoeglichkeit>(this.Ausgleichsmoeglichgkeiten.ToList(), (List<AusgleichsMoeglichkeit> x) => { return CSUtils.Concat(", ", Resources.const_oder, x.Select(y => y.DocId).ToArray()); }, result);

            List<KeyValuePair<string, List<AusgleichsMoeglichkeit>>> sorted = new List<KeyValuePair<string, List<AusgleichsMoeglichkeit>>>(result);

            // Largest subsets come first, so months that several documents can close together are
            // claimed by a combination before single documents get them; List.Sort does not fix
            // the order among subsets of equal size.
            sorted.Sort((x, y) => y.Value.Count.CompareTo(x.Value.Count));// Now sorted by value

            // Grows with every accepted combination, so later subsets keep only months that no
            // earlier combination took. Example, with the range methods acting as month-set
            // operations: A closes months 1–3 and B closes months 2–4. AB gives months 2–3, then A
            // gives months 1–3 minus 2–3, which is month 1, and B gives months 2–4 minus 1–3,
            // which is month 4.
            YearMonthRanges coveredRange = new YearMonthRanges();

            foreach (var kvp in sorted)
            {
                // The combined option takes the subset key as its DocId and Undefined as its area;
                // ClearBereichIds drops whatever the constructor added, so only the members' areas
                // follow.
                var newAMS = new AusgleichsMoeglichkeit(WohnsitzBereich.Undefined, kvp.Key, this.IsBP);
                newAMS.ClearBereichIds();
                
                if (kvp.Value.Count > 0)
                {
                    newAMS.AddBereichId(kvp.Value[0].Bereich, kvp.Value[0].DocId);
                    // The first member seeds the range, minus the months already covered.
                    setYmr(newAMS, getYmr(kvp.Value[0]).Subtraction(coveredRange)); 
                }

                // Each further member narrows the range to the months every member so far can
                // close, so a combination keeps only what all its documents share.
                for (int i = 1; i < kvp.Value.Count; i++)
                {
                    newAMS.AddBereichId(kvp.Value[i].Bereich, kvp.Value[i].DocId);
                    var tmp = getYmr(newAMS).Intersection(getYmr(kvp.Value[i]).Subtraction(coveredRange));
                    setYmr(newAMS, tmp);
                }

                // Combinations left with no months are dropped and do not change coveredRange.
                if (getYmr(newAMS).Count > 0)
                {
                    coveredRange = coveredRange.Union(getYmr(newAMS));
                    lst.Add(newAMS);
                }
            }
            return lst;
        }

        #region private

        /// <summary>
        /// Für die Generierung der Kombinationen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lst"></param>
        /// <param name="getKey"></param>
        /// <param name="result"></param>
        private static void Permutate<T>(List<T> lst, Func<List<T>, string> getKey, Dictionary<string, List<T>> result)
        {
            // An empty list ends the recursion, so the empty subset is never stored.
            if (lst.Count > 0)
            {
                string key = getKey(lst);
                // The same subset is reached along several removal paths; the key check keeps the
                // first list stored for each key.
                if (!result.ContainsKey(key))
                    result.Add(key, lst);
                // Removing one element at a time keeps the original element order inside every
                // subset, so the same set always produces the same key.
                for (int i = lst.Count - 1; i >= 0; i--)
                {
                    List<T> tmp = new List<T>();
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (i == j) // skip j
                            continue;
                        tmp.Add(lst[j]);
                    }
                    Permutate(tmp, getKey, result);
                }
            }
        }

        /// <summary>
        /// Prüft 2 Elemente auf Gleichheit
        /// </summary>
        /// <param name="lpe1"></param>
        /// <param name="lpe2"></param>
        /// <returns></returns>
        public static bool Equals(LueckenPruefErgebnis lpe1, LueckenPruefErgebnis lpe2)
        {
            // diff starts true only when exactly one side is null; two nulls compare equal.
            bool diff = ((lpe1 == null) && (lpe2 != null)) || ((lpe1 != null) && (lpe2 == null));
            if (!diff && (lpe1 != null) && (lpe2 != null))
            {
                if (lpe1.Luecken.Equals(lpe2.Luecken))
                {
                    // Options are matched by DocId, and both of their range sets must be equal;
                    // overlaps and IsBP are not compared.
                    if (lpe1.ausgleichsmöglichkeiten.Count == lpe2.ausgleichsmöglichkeiten.Count)
                    {
                        foreach (KeyValuePair<string, AusgleichsMoeglichkeit> ams in lpe1.ausgleichsmöglichkeiten)
                        {
                            AusgleichsMoeglichkeit ausgleich = ams.Value;
                            AusgleichsMoeglichkeit ausgleich2 = null;
                            if (lpe2.ausgleichsmöglichkeiten.TryGetValue(ams.Key, out ausgleich2))
                            {
                                if (!ausgleich.LueckenDurchErgaenzendeAngabenAusgeglichen.Equals(ausgleich2.LueckenDurchErgaenzendeAngabenAusgeglichen))
                                {
                                    diff = true;
                                    break;
                                }
                                if (!ausgleich.LueckenDurchWohnsitzeAusgeglichen.Equals(ausgleich2.LueckenDurchWohnsitzeAusgeglichen))
                                {
                                    diff = true;
                                    break;
                                }
                            }
                            else
                            {
                                diff = true;
                                break;
                            }
                        }
                    }
                    else
                        diff = true;
                }
                else
                    diff = true;
            }
            return !diff;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Liefert die zeitliche Lücken im Lebenslauf.
        /// </summary>
        public YearMonthRanges Luecken { get; set; }

        /// <summary>
        /// Keyed by DocId; AddAusgleichsmoeglichkeit merges into an existing entry instead of
        /// adding a second one.
        /// </summary>
        private Dictionary<string, AusgleichsMoeglichkeit> ausgleichsmöglichkeiten = new Dictionary<string, AusgleichsMoeglichkeit>();


        public bool IsBP { get; private set; }

        public bool HasUeberlappendeHauptwohnsitze
        {
            get
            {
                // A null array makes the lifted comparison false, so callers can test this before
                // iterating.
                return this.UeberlappendeHauptwohnsitze?.Length > 0;
            }
        }

        public HauptwohnsitzUeberlappung[] UeberlappendeHauptwohnsitze
        {
            get;
            set;
        }

        public IEnumerable<AusgleichsMoeglichkeit> Ausgleichsmoeglichgkeiten
        {
            get
            {
                // Exposes the dictionary's live value collection, in its enumeration order.
                return this.ausgleichsmöglichkeiten.Values;
            }
        }
        /// <summary>
        /// Throws on a null option. For a DocId already present, the stored object is kept and its
        /// two range sets are unioned with the new ones; the new object's area is not taken over.
        /// Example: adding A with months 1–2 and then A with month 3 leaves A holding months 1–3.
        /// </summary>
        public void AddAusgleichsmoeglichkeit(AusgleichsMoeglichkeit ausgleichsmöglichkeit)
        {
            if (ausgleichsmöglichkeit == null)
                throw new ArgumentNullException(nameof(ausgleichsmöglichkeit));

            AusgleichsMoeglichkeit existAusgleichsmoeglichkeit = null;

            if (this.ausgleichsmöglichkeiten.TryGetValue(ausgleichsmöglichkeit.DocId, out existAusgleichsmoeglichkeit))
            {
                existAusgleichsmoeglichkeit.LueckenDurchErgaenzendeAngabenAusgeglichen = existAusgleichsmoeglichkeit.LueckenDurchErgaenzendeAngabenAusgeglichen.Union(ausgleichsmöglichkeit.LueckenDurchErgaenzendeAngabenAusgeglichen);
                existAusgleichsmoeglichkeit.LueckenDurchWohnsitzeAusgeglichen = existAusgleichsmoeglichkeit.LueckenDurchWohnsitzeAusgeglichen.Union(ausgleichsmöglichkeit.LueckenDurchWohnsitzeAusgeglichen);
            }
            else
                this.ausgleichsmöglichkeiten.Add(ausgleichsmöglichkeit.DocId, ausgleichsmöglichkeit);
        }

        #endregion

        #region IFailureInfoProvider

        public string Title
        {
            get
            {
                // Only options that other residences can close appear in the title, joined by
                // slashes.
                string[] docIds = this.Ausgleichsmoeglichgkeiten.Where(x => x.LueckenDurchWohnsitzeAusgeglichen.Count > 0).Select(y => y.DocId).ToArray();
                var title = string.Join("/", docIds);
                List<string> bereiche = new List<string>();
                string tmp;
                // Each area found among those options adds its name; the returned DocId in tmp is
                // not used.
                if (this.ContainsWohnsitzBereich(WohnsitzBereich.Deutschland, out tmp))
                    bereiche.Add(Resources.const_Deutschland);
                if (this.ContainsWohnsitzBereich(WohnsitzBereich.Ausland, out tmp))
                    bereiche.Add(Resources.const_Ausland);
                if (this.ContainsWohnsitzBereich(WohnsitzBereich.SMBS, out tmp))
                    bereiche.Add(Resources.const_SMBS);

                return string.Format(Resources.const_Luecken, title, string.Join("/", bereiche.ToArray()), IsBP ? Resources.const_Antragsteller : Resources.const_Partner);
            }
        }

        /// <summary>
        /// Liefert den WohnsitzBereich, welcher durch in diesem Ergebnis abgelegt ist.
        /// </summary>
        /// <param name="bereich"></param>
        /// <returns></returns>
        public bool ContainsWohnsitzBereich(WohnsitzBereich bereich, out string docId)
        {
            docId = "";
            // The flag test requires the option's Bereich to contain every bit of the requested
            // area; the first match in dictionary order supplies docId, which carries meaning only
            // when true is returned.
            var result = this.Ausgleichsmoeglichgkeiten.Where(x => x.LueckenDurchWohnsitzeAusgeglichen.Count > 0 && (bereich & x.Bereich) == bereich).FirstOrDefault();

            if (result != null)
            {
                docId = result.DocId;
                return true;
            }

            return false;
        }

        public string SortKey
        {
            get
            {
                // Each position starts at '9' and drops to '0' when its check applies, so sorting
                // the keys as strings puts the applicant before the partner and puts entries with
                // Deutschland, Ausland or SMBS areas first. A partner result closable only via
                // Ausland gives "1909".
                char[] result = new char[] { '9', '9', '9', '9' };

                result[0] = IsBP ? '0' : '1';

                string docId;

                if (this.ContainsWohnsitzBereich(WohnsitzBereich.Deutschland, out docId))
                    result[1] = '0';
                if (this.ContainsWohnsitzBereich(WohnsitzBereich.Ausland, out docId))
                    result[2] = '0';
                if (this.ContainsWohnsitzBereich(WohnsitzBereich.SMBS, out docId))
                    result[3] = '0';

                return new string(result);
            }
        }



        /// <summary>
        /// Fills the three document-id placeholders in a resource text with the DocumentId of the
        /// matching residence sections of the declaration model; a missing section yields "??".
        /// </summary>
        private string ReplaceDocIDs(string resText, IModel instance, bool isBp)
        {
            IModel m = instance;

            if (m is IDocumentModel)
            {
                IDocumentModel doc = (m as IDocumentModel);
                // For a document model the Ue1 declaration is preferred, and the Ue23 one is used
                // when Ue1 is null.
                m = (IModel)doc.Ue1Sicherheitserklaerung ?? doc.Ue23Sicherheitserklaerung;
            }
            else
            {
                // Otherwise the chain is climbed to its top, as in the constructor.
                while (m != null && m.ParentModel != null)
                {
                    m = m.ParentModel;
                }
            }

            string docIdWsDtld = "";
            string docIdWsAusl = "";
            string docIdWsSmbS = "";

            // In the Ue1 model the Germany and abroad sections are the same for applicant and
            // partner; only the SMBS section follows isBp.
            if (m is Ue1SicherheitserklaerungModel)
            {
                Ue1SicherheitserklaerungModel model = m as Ue1SicherheitserklaerungModel;

                docIdWsDtld = model.WohnsitzeDeutschland != null ? ((IModel)model.WohnsitzeDeutschland).DocumentId : "??";
                docIdWsAusl = model.WohnsitzeAusland != null ? ((IModel)model.WohnsitzeAusland).DocumentId : "??";

                if (isBp)
                {
                    docIdWsSmbS = model.BeziehungenInStaaten != null && model.BeziehungenInStaaten.WohnsitzeBP != null ? ((IModel)model.BeziehungenInStaaten.WohnsitzeBP).DocumentId : "??";
                }
                else
                {
                    docIdWsSmbS = model.BeziehungenInStaaten != null && model.BeziehungenInStaaten.WohnsitzeMbP != null ? ((IModel)model.BeziehungenInStaaten.WohnsitzeMbP).DocumentId : "??";
                }
            }
            else if (m is Ue23SicherheitserklaerungModel)
            {
                Ue23SicherheitserklaerungModel model = m as Ue23SicherheitserklaerungModel;

                // The Ue23 model has separate partner sections, so all three ids follow isBp.
                if (isBp)
                {
                    docIdWsDtld = model.WohnsitzeDeutschland != null ? ((IModel)model.WohnsitzeDeutschland).DocumentId : "??";
                    docIdWsAusl = model.WohnsitzeAusland != null ? ((IModel)model.WohnsitzeAusland).DocumentId : "??";
                    docIdWsSmbS = model.BeziehungenInStaaten != null && model.BeziehungenInStaaten.WohnsitzeBP != null ? ((IModel)model.BeziehungenInStaaten.WohnsitzeBP).DocumentId : "??";
                }
                else
                {
                    docIdWsDtld = model.LebensPartnerWohnsitzeDeutschland != null ? ((IModel)model.LebensPartnerWohnsitzeDeutschland).DocumentId : "??";
                    docIdWsAusl = model.LebensPartnerWohnsitzeAusland != null ? ((IModel)model.LebensPartnerWohnsitzeAusland).DocumentId : "??";
                    docIdWsSmbS = model.BeziehungenInStaaten != null && model.BeziehungenInStaaten.WohnsitzeMbP != null ? ((IModel)model.BeziehungenInStaaten.WohnsitzeMbP).DocumentId : "??";
                }
            }

            // The chained Replace calls fill every occurrence of each placeholder.
            return resText.Replace("{DocIdWsDtld}", docIdWsDtld).Replace("{DocIdWsAusl}", docIdWsAusl).Replace("{DocIdWsSmbS}", docIdWsSmbS);
        }


        /// <summary>
        /// Set once by the constructor and passed to ReplaceDocIDs for every message.
        /// </summary>
        private IModel rootModel;

        #endregion


    }
}
