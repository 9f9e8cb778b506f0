/*
 * Checks the supplementary-information model as a whole and, during the final check, warns about
 * residence gaps and overlapping main residences that no entry with a remark covers. The
 * constructor rule only requires that Keine is ticked or that the list holds at least one entry.
 * ValidateEx then handles the BP warnings and the MbP warnings in the same two stages: first the
 * combined compensation options, then the overlap regions not already reported with one of them.
 * It closes with summary warnings built by the document's gap checkers. Each warning is a
 * ValidationFailure with no property name and a ValidationInfo in CustomState; ReplaceDocIDs fills
 * the document-id placeholders in its message.
 */
using Else.ResourceLib.Properties;
using Else.Model.Items;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.WohnsitzRechner;
using FluentValidation;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Base.Model;

namespace Else.Validation.Validators
{
    /// <summary>
    /// The MEF metadata pairs this validator with ErgaenzendeAngabenModel, so a lookup by model
    /// type can find it as an IValidator.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(ErgaenzendeAngabenModel))]
    [ExportMetadata("ValidatorType", typeof(ErgaenzendeAngabenModelValidator))]
    public class ErgaenzendeAngabenModelValidator : FluentAbstractValidatorEx<ErgaenzendeAngabenModel>
    {
        public ErgaenzendeAngabenModelValidator()
        {
            // The display name is chosen per instance by GetName, so MAD models report the failure
            // under a different label.
            RuleFor(x => x.ErgaenzendeAngaben).Must(KeineOderAngaben).WithMessage(Resources.validation_keine_oder_Daten).WithName(x => GetName(x));
        }

        /// <summary>
        /// The whole rule run holds the model's Lock, so code that locks on the same object cannot
        /// change the entries while they are read.
        /// </summary>
        public override ValidationResult Validate(ValidationContext<ErgaenzendeAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        /// <summary>
        /// Builds the warning title for one compensation option. It keeps only those candidate
        /// document ids that the option actually uses, then formats them into const_EA_Pruefen
        /// together with the current document id and the BP or partner label.
        /// </summary>
        private static string GetAusgleichsmoeglichkeitTitle(IDocumentModel dm, AusgleichsMoeglichkeit am, bool bHauptwohnsitzUeberlappung = false)
        {
            var sTitle = "";

            // Any missing input gives an empty title instead of a formatted one.
            if (dm != null && dm.ErgaenzendeAngaben != null && am != null)
            {
                //Title des neuen Dokuments ermitteln
                var moeglDocIDs = new List<string>();
                // For an overlap of main residences, the only candidate is the Vorname document of
                // the matching side.
                if (bHauptwohnsitzUeberlappung)
                {
                    moeglDocIDs.Add(am.IsBP ? "1.2" : "2.2");
                }
                else
                {
                    if (am.IsBP)
                    {
                        moeglDocIDs.Add("1.2"); // Vorname
                        moeglDocIDs.Add("1.3"); // Name
                        // The third candidate comes from the document model and depends on the
                        // side: true for BP, false for MbP.
                        moeglDocIDs.Add(dm.GetBeziehungInStaatenDocument(true)); // A1 / Status (BP / MbP vertauscht)
                    }
                    else
                    {
                        moeglDocIDs.Add("2.2"); // Vorname
                        moeglDocIDs.Add("2.3"); // Name
                        moeglDocIDs.Add(dm.GetBeziehungInStaatenDocument(false)); // A1 / Status
                    }
                }
                var verwendeteDocsIDs = am.DocIds;
                string[] e = new string[] { };
                // The query keeps the candidates' order. For example, if the candidates are "1.2",
                // "1.3" and the relations document, and am.DocIds holds only "1.3" and "1.2", then
                // e becomes ["1.2", "1.3"].
                var potMoeglDocsIDs =
                    from x in moeglDocIDs
                    where verwendeteDocsIDs.Contains(x)
                    select x;
                e = potMoeglDocsIDs.ToArray();
                // The ids are joined with ", " and the resource word for "or". "???" stands in
                // when the supplementary part has no DocumentId.
                sTitle = string.Format(Resources.const_EA_Pruefen,
                    dm.ErgaenzendeAngaben.DocumentId ?? "???",
                    CSUtils.Concat(", ", Resources.const_oder, e),
                    am.IsBP ? Resources.const_Antragsteller :
                    Resources.const_Partner);
            }

            return sTitle;
        }

        /// <summary>
        /// Runs the plain rules, then adds final-check warnings to the same result. Everything
        /// happens under the model's Lock, so the warning lists and entries are read consistently.
        /// </summary>
        public override ValidationResult ValidateEx(ValidationContext<ErgaenzendeAngabenModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                var vr = base.Validate(context);

                // MAD supplementary models and runs outside the final check get only the plain
                // rule result.
                if (!context.InstanceToValidate.IsMADErgaenzendeAngabe && DocumentModel.GetIsFinalCheck(context.InstanceToValidate))
                {
                    // isFinal never changes in this method, so every warning below is marked as
                    // final.
                    var isFinal = true;
                    // dm is the document model found from the parent and is shared by all title
                    // and checker calls below.
                    var dm = DocumentModel.GetDocumentProperty(context.InstanceToValidate.ParentModel, d => d);

                    // Both the entry list and the BP warnings must exist, because the coverage
                    // test below searches the list.
                    if (context.InstanceToValidate.ErgaenzendeAngaben != null && context.InstanceToValidate.WohnsitzLueckenWarnungenBP != null)
                    {
                        // Nothing is reported for BP unless there is at least one gap or an
                        // overlapping main residence.
                        if (context.InstanceToValidate.WohnsitzLueckenWarnungenBP.Luecken.Count > 0 || context.InstanceToValidate.WohnsitzLueckenWarnungenBP.HasUeberlappendeHauptwohnsitze)
                        {
                            var moeglBp = context.InstanceToValidate.WohnsitzLueckenWarnungenBP.GetKombinierteAusgleichsmoeglichkeiten(true);
                            // moeglHaupBp is trimmed below, so afterwards it holds only the
                            // overlap regions not reported with a combined option.
                            var moeglHaupBp = context.InstanceToValidate.WohnsitzLueckenWarnungenBP.GetAlleHauptwohnsitzUeberlappungenBereiche();

                            foreach (AusgleichsMoeglichkeit am in moeglBp)
                            {
                                // An option counts as covered once any entry has a non-empty
                                // Bemerkung and a Nummer that appears in am.DocIds. An entry with
                                // Nummer "1.3" but an empty remark therefore does not cover an
                                // option listing "1.3".
                                if (context.InstanceToValidate.ErgaenzendeAngaben.Find(x =>
                                {
                                    return !string.IsNullOrEmpty(x.Bemerkung) &&
                                        am.DocIds.Contains(x.Nummer);
                                }) == null)
                                {
                                    //Title des neuen Dokuments ermitteln
                                    am.Title = GetAusgleichsmoeglichkeitTitle(dm, am);
                                    // Overlap details for this option's DocId are appended only
                                    // when the BP side has overlaps and the checker returns text
                                    // for that id.
                                    var txtUeberl = string.Empty;
                                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenBP.HasUeberlappendeHauptwohnsitze)
                                    {
                                        var txtUeberl2 = context.InstanceToValidate.WohnsitzLueckenWarnungenBP.GetAlleHauptwohnsitzUeberlappungenDurchErgaenzendeAngabenAusgeglichen(am.DocId);
                                        if (!string.IsNullOrEmpty(txtUeberl2))
                                        {
                                            txtUeberl = Environment.NewLine +
                                                ReplaceDocIDs(Resources.validation_ueberlappende_Hauptwohnsitze_Angaben, context.InstanceToValidate, true) +
                                                Environment.NewLine + txtUeberl2;
                                        }
                                    }
                                    // The message is the gap text with its ids filled in, followed
                                    // on a new line by the gaps this option would cover, and then
                                    // by any overlap text.
                                    vr.Errors.Add(new ValidationFailure(null,
                                        ReplaceDocIDs(Resources.validation_fehlende_Wohnsitzzeitraeume_Angaben, context.InstanceToValidate, true) +
                                        Environment.NewLine + am.LueckenDurchErgaenzendeAngabenAusgeglichen + txtUeberl) { CustomState = ValidationInfo.Warning(null, am, isFinal) });
                                    // The overlap region with the same DocId is removed because
                                    // its text was just included in this warning, so the second
                                    // stage does not report it again.
                                    foreach (AusgleichsMoeglichkeit.BereichId bId in moeglHaupBp)
                                    {
                                        if (bId.DocId.Equals(am.DocId))
                                        {
                                            moeglHaupBp.Remove(bId);
                                            // Leaving the loop right after Remove stops
                                            // enumerating the collection that was just changed,
                                            // and removes at most one region per option.
                                            break;
                                        }
                                    }
                                }
                            }

                            // Second stage: overlap regions whose DocId matched no uncovered
                            // option still get their own warning.
                            if (context.InstanceToValidate.WohnsitzLueckenWarnungenBP.HasUeberlappendeHauptwohnsitze && moeglHaupBp.Count > 0)
                            {
                                foreach (AusgleichsMoeglichkeit.BereichId bId in moeglHaupBp)
                                {
                                    // A temporary option is built from the region, with true here
                                    // and false in the MbP branch, so that the same coverage test
                                    // and title logic can be reused.
                                    var am = new AusgleichsMoeglichkeit(bId.Bereich, bId.DocId, true);
                                    if (context.InstanceToValidate.ErgaenzendeAngaben.Find(x =>
                                    {
                                        return !string.IsNullOrEmpty(x.Bemerkung) &&
                                            am.DocIds.Contains(x.Nummer);
                                    }) == null)
                                    {
                                        //Title des neuen Dokuments ermitteln
                                        am.Title = GetAusgleichsmoeglichkeitTitle(dm, am, true);
                                        // The message is the overlap text with its ids filled in,
                                        // followed by the overlaps for this region's DocId.
                                        vr.Errors.Add(new ValidationFailure(null,
                                            ReplaceDocIDs(Resources.validation_ueberlappende_Hauptwohnsitze_Angaben, context.InstanceToValidate, true) +
                                            Environment.NewLine + context.InstanceToValidate.WohnsitzLueckenWarnungenBP.GetAlleHauptwohnsitzUeberlappungenDurchErgaenzendeAngabenAusgeglichen(bId.DocId)) { CustomState = ValidationInfo.Warning(null, am, isFinal) });
                                    }
                                }
                            }
                        }
                    }
                    // The MbP side follows the BP logic, but it uses the Lebenspartner resource
                    // texts and its own warning set.
                    if (context.InstanceToValidate.ErgaenzendeAngaben != null && context.InstanceToValidate.WohnsitzLueckenWarnungenMbP != null)
                    {
                        if (context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.Luecken.Count > 0 || context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.HasUeberlappendeHauptwohnsitze)
                        {
                            var moeglMbP = context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.GetKombinierteAusgleichsmoeglichkeiten(true);
                            var moeglHaupMbP = context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.GetAlleHauptwohnsitzUeberlappungenBereiche();

                            foreach (AusgleichsMoeglichkeit am in moeglMbP)
                            {
                                if (context.InstanceToValidate.ErgaenzendeAngaben.Find(x =>
                                {
                                    return !string.IsNullOrEmpty(x.Bemerkung) &&
                                        am.DocIds.Contains(x.Nummer);
                                }) == null)
                                {
                                    //Title des neuen Dokuments ermitteln
                                    am.Title = GetAusgleichsmoeglichkeitTitle(dm, am);
                                    var txtUeberl = string.Empty;
                                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.HasUeberlappendeHauptwohnsitze)
                                    {
                                        var txtUeberl2 = context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.GetAlleHauptwohnsitzUeberlappungenDurchErgaenzendeAngabenAusgeglichen(am.DocId);
                                        if (!string.IsNullOrEmpty(txtUeberl2))
                                        {
                                            txtUeberl = Environment.NewLine +
                                                ReplaceDocIDs(Resources.validation_ueberlappende_Lebenspartnerhauptwohnsitze_Angaben, context.InstanceToValidate, true) +
                                                Environment.NewLine + txtUeberl2;
                                        }
                                    }
                                    // The gap text is filled with isBp false, so {DocIdWsSmbS}
                                    // resolves to the MbP residences document.
                                    vr.Errors.Add(new ValidationFailure(null,
                                        ReplaceDocIDs(Resources.validation_fehlende_Lebenspartnerwohnsitzzeitraeume_Angaben, context.InstanceToValidate, false) +
                                        Environment.NewLine + am.LueckenDurchErgaenzendeAngabenAusgeglichen + txtUeberl) { CustomState = ValidationInfo.Warning(null, am, isFinal) });
                                    foreach (AusgleichsMoeglichkeit.BereichId bId in moeglHaupMbP)
                                    {
                                        if (bId.DocId.Equals(am.DocId))
                                        {
                                            moeglHaupMbP.Remove(bId);
                                            break;
                                        }
                                    }
                                }
                            }

                            if (context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.HasUeberlappendeHauptwohnsitze && moeglHaupMbP.Count > 0)
                            {
                                foreach (AusgleichsMoeglichkeit.BereichId bId in moeglHaupMbP)
                                {
                                    var am = new AusgleichsMoeglichkeit(bId.Bereich, bId.DocId, false);
                                    if (context.InstanceToValidate.ErgaenzendeAngaben.Find(x =>
                                    {
                                        return !string.IsNullOrEmpty(x.Bemerkung) &&
                                            am.DocIds.Contains(x.Nummer);
                                    }) == null)
                                    {
                                        //Title des neuen Dokuments ermitteln
                                        am.Title = GetAusgleichsmoeglichkeitTitle(dm, am, true);
                                        // The overlap text is filled with isBp true.
                                        vr.Errors.Add(new ValidationFailure(null,
                                            ReplaceDocIDs(Resources.validation_ueberlappende_Lebenspartnerhauptwohnsitze_Angaben, context.InstanceToValidate, true) +
                                            Environment.NewLine + context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.GetAlleHauptwohnsitzUeberlappungenDurchErgaenzendeAngabenAusgeglichen(bId.DocId)) { CustomState = ValidationInfo.Warning(null, am, isFinal) });
                                    }
                                }
                            }
                        }
                    }

                    // Summary warnings come next. They do not depend on the entry list being
                    // present, and each is added only when the checker returns at least one
                    // proposed entry. Gaps pass false and overlaps pass true, for BP and then for
                    // MbP.
                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenBP != null && context.InstanceToValidate.WohnsitzLueckenWarnungenBP.Luecken.Count > 0)
                    {
                        // The proposals come from the checker stored on the document model, not
                        // from this model's warnings object alone.
                        var erg = dm.WohnsitzLueckenPrueferBP.GetWohnsitzErgaenzendeAngaben(context.InstanceToValidate.WohnsitzLueckenWarnungenBP, false);
                        if (erg.ErgaenzendeAngaben.Count() > 0)
                        {
                            vr.Errors.Add(new ValidationFailure(null, Resources.validation_zu_pruefende_Wohnsitzzeitraeume_Angaben) { CustomState = ValidationInfo.Warning(null, erg, isFinal) });
                        }
                    }

                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenBP != null && context.InstanceToValidate.WohnsitzLueckenWarnungenBP.HasUeberlappendeHauptwohnsitze)
                    {
                        var erg = dm.WohnsitzLueckenPrueferBP.GetWohnsitzErgaenzendeAngaben(context.InstanceToValidate.WohnsitzLueckenWarnungenBP, true);
                        if (erg.ErgaenzendeAngaben.Count() > 0)
                        {
                            vr.Errors.Add(new ValidationFailure(null, Resources.validation_zu_pruefende_Wohnsitzzeitraeume_Angaben) { CustomState = ValidationInfo.Warning(null, erg, isFinal) });
                        }
                    }

                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenMbP != null && context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.Luecken.Count > 0)
                    {
                        var erg = dm.WohnsitzLueckenPrueferMbP.GetWohnsitzErgaenzendeAngaben(context.InstanceToValidate.WohnsitzLueckenWarnungenMbP, false);
                        if (erg.ErgaenzendeAngaben.Count() > 0)
                        {
                            vr.Errors.Add(new ValidationFailure(null, Resources.validation_zu_pruefende_Lebenspartnerwohnsitzzeitraeume_Angaben) { CustomState = ValidationInfo.Warning(null, erg, isFinal) });
                        }
                    }

                    if (context.InstanceToValidate.WohnsitzLueckenWarnungenMbP != null && context.InstanceToValidate.WohnsitzLueckenWarnungenMbP.HasUeberlappendeHauptwohnsitze)
                    {
                        var erg = dm.WohnsitzLueckenPrueferMbP.GetWohnsitzErgaenzendeAngaben(context.InstanceToValidate.WohnsitzLueckenWarnungenMbP, true);
                        if (erg.ErgaenzendeAngaben.Count() > 0)
                        {
                            vr.Errors.Add(new ValidationFailure(null, Resources.validation_zu_pruefende_Lebenspartnerwohnsitzzeitraeume_Angaben) { CustomState = ValidationInfo.Warning(null, erg, isFinal) });
                        }
                    }
                }

                // The result holds both the plain rule failures and the warnings added above.
                return vr;
            }
        }

        /// <summary>
        /// MAD models are labelled with const_Zusaetzliche_Angaben; all others use the
        /// property-name resource.
        /// </summary>
        private static string GetName(ErgaenzendeAngabenModel instance)
        {
            if (!instance.IsMADErgaenzendeAngabe)
            {
                return Resources.propname_ErgaenzendeAngabenModel_ErgaenzendeAngaben;
            }
            else
            {
                return Resources.const_Zusaetzliche_Angaben;
            }
        }

        /// <summary>
        /// Passes when Keine is true or the list has at least one entry. Keine null with a null
        /// list fails, because null?.Count &gt; 0 is false. Keine false with one entry passes.
        /// </summary>
        private bool KeineOderAngaben(ErgaenzendeAngabenModel instance, object value, ValidationContext<ErgaenzendeAngabenModel> context)
        {
            return (instance.Keine.GetValueOrDefault(false) || instance.ErgaenzendeAngaben?.Count > 0);
        }

        /// <summary>
        /// Replaces the placeholders {DocIdWsDtld}, {DocIdWsAusl} and {DocIdWsSmbS} with the
        /// document ids of the domestic residences, the foreign residences and the BP or MbP
        /// relation residences of the owning security declaration.
        /// </summary>
        private string ReplaceDocIDs(string resText, IModel instance, bool isBp)
        {
            var dm = instance;
            // A document model is resolved to its Ue1 declaration first, or else to its Ue23
            // declaration; with neither one, it resolves to null.
            if (dm is IDocumentModel)
            {
                var document = dm as IDocumentModel;
                if (document.Ue1Sicherheitserklaerung != null)
                {
                    dm = document.Ue1Sicherheitserklaerung;
                }
                else if (document.Ue23Sicherheitserklaerung != null)
                {
                    dm = document.Ue23Sicherheitserklaerung;
                }
                else
                {
                    dm = null;
                }
            }
            else
            {
                // Any other model is walked up through ParentModel to its root, which is then
                // expected to be one of the declaration types.
                while ((dm != null) && (dm.ParentModel != null))
                {
                    dm = dm.ParentModel;
                }
            }
            // When the resolved model is neither declaration type, these stay empty and the
            // placeholders are replaced with empty strings.
            var ueSE_WsSltnd = "";
            var ueSE_WsAusl = "";
            var ueSE_WsSmbS = "";
            if (dm is Ue1SicherheitserklaerungModel)
            {
                var ue1SE = dm as Ue1SicherheitserklaerungModel;
                // A missing sub-part yields "??" instead of an id, so the message still shows
                // where an id belongs.
                ueSE_WsSltnd = ueSE_WsSltnd = ue1SE.WohnsitzeDeutschland != null ? ue1SE.WohnsitzeDeutschland.DocumentId : "??";
                ueSE_WsAusl = ue1SE.WohnsitzeAusland != null ? ue1SE.WohnsitzeAusland.DocumentId : "??";
                if (isBp)
                {
                    // isBp chooses which relation residences document fills {DocIdWsSmbS}: true
                    // selects WohnsitzeBP.
                    ueSE_WsSmbS = ue1SE.BeziehungenInStaaten != null && ue1SE.BeziehungenInStaaten.WohnsitzeBP != null ? ue1SE.BeziehungenInStaaten.WohnsitzeBP.DocumentId : "??";
                }
                else
                {
                    ueSE_WsSmbS = ue1SE.BeziehungenInStaaten != null && ue1SE.BeziehungenInStaaten.WohnsitzeMbP != null ?  ue1SE.BeziehungenInStaaten.WohnsitzeMbP.DocumentId : "??";
                }
            }
            else if (dm is Ue23SicherheitserklaerungModel)
            {
                var ue23SE = dm as Ue23SicherheitserklaerungModel;
                ueSE_WsSltnd = ueSE_WsSltnd = ue23SE.WohnsitzeDeutschland != null ? ue23SE.WohnsitzeDeutschland.DocumentId : "??";
                ueSE_WsAusl = ue23SE.WohnsitzeAusland != null ? ue23SE.WohnsitzeAusland.DocumentId : "??";
                if (isBp)
                {
                    ueSE_WsSmbS = ue23SE.BeziehungenInStaaten != null && ue23SE.BeziehungenInStaaten.WohnsitzeBP != null ? ue23SE.BeziehungenInStaaten.WohnsitzeBP.DocumentId : "??";
                }
                else
                {
                    ueSE_WsSmbS = ue23SE.BeziehungenInStaaten != null && ue23SE.BeziehungenInStaaten.WohnsitzeMbP != null ? ue23SE.BeziehungenInStaaten.WohnsitzeMbP.DocumentId : "??";
                }
            }
            // All occurrences of each placeholder are replaced. Text without placeholders is
            // returned unchanged.
            return resText.Replace("{DocIdWsDtld}", ueSE_WsSltnd).Replace("{DocIdWsAusl}", ueSE_WsAusl)
                .Replace("{DocIdWsSmbS}", ueSE_WsSmbS);
        }
    }
}
