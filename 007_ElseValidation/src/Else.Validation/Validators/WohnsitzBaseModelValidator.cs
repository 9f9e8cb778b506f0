/*
 * Validates a residence model (domestic, foreign or states residences) against the rest of its
 * document for residence gaps, overlapping main residences and a missing current residence, on top
 * of the base rule set. ValidateEx holds the instance's Lock for the whole run. It reads the Ue23
 * or Ue1 declaration to decide whether the person declared no residences in the instance's own
 * area. It then runs the gap check for either the partner or the subject, adds warnings and errors
 * to the result, and writes the gap results back through DocumentModel.ApplyToErgaenzendeAngaben.
 */
namespace Else.Validation.Validators
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Else.Base.Model;
    using Else.Base.Types;
    using Else.Base.Validation;
    using Else.Model;
    using Else.Model.Interfaces;
    using Else.Model.Models;
    using Else.Model.Types;
    using Else.Model.WohnsitzRechner;
    using Else.ResourceLib.Properties;
    using FluentValidation;
    using FluentValidation.Results;
    using IValidator = FluentValidation.IValidator;
    using ValidationResult = FluentValidation.Results.ValidationResult;
    using ValidationFailure = FluentValidation.Results.ValidationFailure;

    /// <summary>
    /// MEF exports this class as a FluentValidation IValidator, and the metadata pairs it with
    /// WohnsitzBaseModel and its own type.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzBaseModel))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzBaseModelValidator))]
    public class WohnsitzBaseModelValidator : FluentAbstractValidatorEx<WohnsitzBaseModel>
    {
        public WohnsitzBaseModelValidator() : base()
        {
        }

        public override ValidationResult Validate(ValidationContext<WohnsitzBaseModel> context)
        {
            // The instance's Lock is held across the base rules; ValidateEx takes the same lock
            // for its longer run.
            lock (context.InstanceToValidate.Lock)
            {
                return base.Validate(context);
            }
        }

        public override ValidationResult ValidateEx(ValidationContext<WohnsitzBaseModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                // base.Validate skips this class's Validate override, which only adds the lock
                // that is already held here. A null result is replaced so the Errors.Add calls
                // below always have a result to add to.
                ValidationResult result = base.Validate(context) ?? new ValidationResult();

                // wsmD holds the subject's domestic residences and wsmsD the partner's. Both stay
                // null when no declaration is found, which leaves the current-residence check with
                // only the foreign residences.
                IWohnsitzDeutschlandModel wsmD = null, wsmsD = null;
                bool ehebestand = false;

                bool isFinalCheck = DocumentModel.GetIsFinalCheck(context.InstanceToValidate);
                bool istLPWsam = context.InstanceToValidate.IstLebenspartnerWohnsitz;

                IUe1SicherheitserklaerungModel ue1sew = DocumentModel.GetDocumentProperty<IUe1SicherheitserklaerungModel>(context.InstanceToValidate, d => d.Ue1Sicherheitserklaerung, null);
                IUe23SicherheitserklaerungModel ue23sew = DocumentModel.GetDocumentProperty<IUe23SicherheitserklaerungModel>(context.InstanceToValidate, d => d.Ue23Sicherheitserklaerung, null);

                bool keine = false;

                // Ue23 is checked first, so when both declarations exist the Ue1 one is ignored.
                // Only the Ue23 branch sets wsmsD and ehebestand, so for Ue1 they keep their
                // defaults.
                if (ue23sew != null)
                {
                    wsmD = ue23sew.WohnsitzeDeutschland;
                    wsmsD = ue23sew.LebensPartnerWohnsitzeDeutschland;
                    // A partner counts as present unless the partner personal data is marked
                    // Entfaellt; an unset value counts as not marked.
                    ehebestand = !ue23sew.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false);

                    // A partner model is compared with the partner's domestic, foreign and states
                    // lists (WohnsitzeMbP); any other model uses the subject's lists
                    // (WohnsitzeBP).
                    if (istLPWsam)
                    {
                        keine = GetKeine(context.InstanceToValidate, ue23sew.LebensPartnerWohnsitzeDeutschland, ue23sew.LebensPartnerWohnsitzeAusland, ue23sew.BeziehungenInStaaten.WohnsitzeMbP);
                    }
                    else
                    {
                        keine = GetKeine(context.InstanceToValidate, ue23sew.WohnsitzeDeutschland, ue23sew.WohnsitzeAusland, ue23sew.BeziehungenInStaaten.WohnsitzeBP);
                    }
                }
                else if (ue1sew != null)
                {
                    wsmD = ue1sew.WohnsitzeDeutschland;
                    keine = GetKeine(context.InstanceToValidate, ue1sew.WohnsitzeDeutschland, ue1sew.WohnsitzeAusland, ue1sew.BeziehungenInStaaten.WohnsitzeBP);
                }

                // doc is the document reached from the parent model, and its IsFinalCheck supplies
                // the message texts below.
                IDocumentModel doc = DocumentModel.GetDocumentProperty<IDocumentModel>(context.InstanceToValidate.ParentModel, d => d, null);

                if (istLPWsam)
                {
                    LueckenPruefErgebnis fehler = null;
                    LueckenPruefErgebnis warnungen = null;

                    // The flag false here and true in the subject branch is the only difference in
                    // the call, and the same flag is passed to every message method below.
                    // Warnings and errors are reported only when the check returns true.
                    if (WohnsitzLueckenPruefer.LueckenPruefung(doc, false, out fehler, out warnungen))
                    {
                        if (warnungen.Luecken.Count > 0)
                        {
                            // In a final check each combined message becomes its own warning;
                            // otherwise one summary warning is added. The branch follows
                            // isFinalCheck read from the instance, while the text uses
                            // doc.IsFinalCheck.
                            if (isFinalCheck)
                            {
                                foreach (string s in warnungen.GetAuskombinierteMeldungen(false, doc.IsFinalCheck))
                                {
                                    result.Errors.Add(new ValidationFailure(null, s)
                                    {
                                        CustomState = ValidationInfo.Warning(null, warnungen)
                                    });
                                }
                            }
                            else
                            {
                                result.Errors.Add(new ValidationFailure(null, warnungen.GetMeldung(false, isFinalCheck: false))
                                {
                                    CustomState = ValidationInfo.Warning(null, warnungen)
                                });
                            }
                        }

                        // Only a domestic residence model reports overlapping main residences, and
                        // its failure state wraps the warnings in an
                        // UeberlappendeHaupwohnsitzeFailureInfo.
                        if (context.InstanceToValidate is IWohnsitzDeutschlandModel && warnungen.HasUeberlappendeHauptwohnsitze)
                        {
                            if (isFinalCheck)
                            {
                                string vOrigin = warnungen.GetUeberlappendeHauptwohnsitzMeldung(false, doc.IsFinalCheck);

                                result.Errors.Add(new ValidationFailure(null, vOrigin)
                                {
                                    CustomState = ValidationInfo.Warning(null, new UeberlappendeHaupwohnsitzeFailureInfo(warnungen))
                                });
                            }
                            else
                            {
                                result.Errors.Add(new ValidationFailure(null, warnungen.GetUeberlappendeHauptwohnsitzMeldung(false, isFinalCheck: false))
                                {
                                    CustomState = ValidationInfo.Warning(null, new UeberlappendeHaupwohnsitzeFailureInfo(warnungen))
                                });
                            }
                        }

                        // Gaps become an error only when the person did not declare "none" for
                        // this area; with keine set, gaps are not reported.
                        if (!keine && fehler.Luecken.Count > 0)
                        {
                            result.Errors.Add(new ValidationFailure(null, fehler.GetMeldung(false, doc.IsFinalCheck))
                            {
                                CustomState = ValidationInfo.Error(null, fehler)
                            });
                        }
                    }

                    // This runs whether or not the check returned true. With keine set, a new
                    // LueckenPruefErgebnis built from true and the instance is stored in place of
                    // the gap errors, while the warnings are stored as computed.
                    DocumentModel.ApplyToErgaenzendeAngaben(context.InstanceToValidate, (ea) =>
                    {
                        ea.WohnsitzLueckenFehlerMbP = keine ? new LueckenPruefErgebnis(true, context.InstanceToValidate) : fehler;
                        ea.WohnsitzLueckenWarnungenMbP = warnungen;
                    });
                }
                else
                {
                    LueckenPruefErgebnis fehler = null;
                    LueckenPruefErgebnis warnungen = null;

                    // This is the subject branch: it mirrors the partner branch with the flag true
                    // and stores into the BP fields instead of the MbP ones.
                    if (WohnsitzLueckenPruefer.LueckenPruefung(doc, true, out fehler, out warnungen))
                    {
                        if (warnungen.Luecken.Count > 0)
                        {
                            if (isFinalCheck)
                            {
                                foreach (string s in warnungen.GetAuskombinierteMeldungen(true, doc.IsFinalCheck))
                                {
                                    result.Errors.Add(new ValidationFailure(null, s)
                                    {
                                        CustomState = ValidationInfo.Warning(null, warnungen)
                                    });
                                }
                            }
                            else
                            {
                                result.Errors.Add(new ValidationFailure(null, warnungen.GetMeldung(true, isFinalCheck: false))
                                {
                                    CustomState = ValidationInfo.Warning(null, warnungen)
                                });
                            }
                        }

                        if (context.InstanceToValidate is IWohnsitzDeutschlandModel && warnungen.HasUeberlappendeHauptwohnsitze)
                        {
                            if (isFinalCheck)
                            {
                                string vOrigin = warnungen.GetUeberlappendeHauptwohnsitzMeldung(true, doc.IsFinalCheck);

                                result.Errors.Add(new ValidationFailure(null, vOrigin)
                                {
                                    CustomState = ValidationInfo.Warning(null, new UeberlappendeHaupwohnsitzeFailureInfo(warnungen))
                                });
                            }
                            else
                            {
                                result.Errors.Add(new ValidationFailure(null, warnungen.GetUeberlappendeHauptwohnsitzMeldung(true, isFinalCheck: false))
                                {
                                    CustomState = ValidationInfo.Warning(null, new UeberlappendeHaupwohnsitzeFailureInfo(warnungen))
                                });
                            }
                        }

                        if (!keine && fehler.Luecken.Count > 0)
                        {
                            result.Errors.Add(new ValidationFailure(null, fehler.GetMeldung(true, doc.IsFinalCheck))
                            {
                                CustomState = ValidationInfo.Error(null, fehler)
                            });
                        }
                    }

                    DocumentModel.ApplyToErgaenzendeAngaben(context.InstanceToValidate, (ea) =>
                    {
                        ea.WohnsitzLueckenFehlerBP = keine ? new LueckenPruefErgebnis(true, context.InstanceToValidate) : fehler;
                        ea.WohnsitzLueckenWarnungenBP = warnungen;
                    });
                }

                // A current residence is required only when the person did not declare "none" in
                // this area.
                if (!keine)
                {
                    // The document's today is reduced to year and month, so a residence ending in
                    // the current month still counts as current.
                    YearMonth ymHeute = new YearMonth(DocumentModel.GetDocumentHeute(context.InstanceToValidate.ParentModel));

                    if (istLPWsam)
                    {
                        // For a partner model this check runs only while a partner is present
                        // (ehebestand).
                        if (ehebestand)
                        {
                            // The partner's domestic residences from the Ue23 declaration are
                            // merged with the partner's foreign residences read from the parent
                            // model.
                            IEnumerable<IDatumsBereich> lpawHaupt = DocumentModel.GetLebenspartnerAuslandsWohnsitze(context.InstanceToValidate.ParentModel);

                            List<IDatumsBereich> lpwlist = new List<IDatumsBereich>();

                            if (wsmsD != null && wsmsD.Wohnsitze != null)
                            {
                                lpwlist.AddRange(wsmsD.Wohnsitze);
                            }
                            if (lpawHaupt != null)
                            {
                                lpwlist.AddRange(lpawHaupt);
                            }

                            // Entries without an end date are skipped. The error is added when no
                            // merged entry ends in or after the current month. For example, one
                            // residence that ended the month before and one open-ended residence
                            // give no match, so the error is raised.
                            if (lpwlist.Find(x => x.BisDatum.HasValue && x.BisDatum.Value >= ymHeute) == null)
                            {
                                result.Errors.Add(new ValidationFailure(null, Resources.validation_fehlender_aktueller_Lebenspartnerwohnsitz));
                            }
                        }
                    }
                    else
                    {
                        // For a subject model, the domestic residences from the declaration are
                        // merged with the foreign residences from the parent model.
                        IEnumerable<IDatumsBereich> auswHaupt = DocumentModel.GetAuslandsWohnsitze(context.InstanceToValidate.ParentModel);

                        List<IDatumsBereich> wlist = new List<IDatumsBereich>();

                        if (wsmD != null && wsmD.Wohnsitze != null)
                        {
                            wlist.AddRange(wsmD.Wohnsitze);
                        }
                        if (auswHaupt != null)
                        {
                            wlist.AddRange(auswHaupt);
                        }

                        if (wlist.Find(x => x.BisDatum.HasValue && x.BisDatum.Value >= ymHeute) == null)
                        {
                            result.Errors.Add(new ValidationFailure(null, Resources.validation_fehlender_aktueller_Wohnsitz));
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Decides whether the person declared no residences for the area the instance belongs to.
        /// Foreign models are split by whether they sit under an IBeziehungenInStaatenModel. A
        /// foreign or states instance only needs its own flag. With inD, inA and inS all true, a
        /// domestic instance returns false, so its checks still run, while a foreign instance
        /// returns true. All three models are dereferenced, so callers pass non-null ones.
        /// </summary>
        private bool GetKeine(WohnsitzBaseModel inst, IWohnsitzDeutschlandModel wsmD, IWohnsitzAuslandModel wsmA, IWohnsitzAuslandModel wsmS)
        {
            bool inD = wsmD.Keine.GetValueOrDefault(false);
            bool inA = wsmA.Keine.GetValueOrDefault(false);
            bool inS = wsmS.Keine.GetValueOrDefault(false);

            bool instIsD = inst is IWohnsitzDeutschlandModel;
            bool instIsA = inst is IWohnsitzAuslandModel && !ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(inst);
            bool instIsS = inst is IWohnsitzAuslandModel && ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(inst);

            bool keine = false;

            // Inside the domestic clause, the negation reduces to requiring that inA and inS are
            // not both true.
            if ((instIsA && inA) || (instIsS && inS) || (instIsD && inD && !(inD && inA && inS)))
            {
                keine = true;
            }

            return keine;
        }

        /// <summary>
        /// Maps the instance to its residence area with the same tests as GetKeine. The domestic
        /// test wins if a model matches more than one, and Undefined is returned when none match.
        /// </summary>
        private WohnsitzBereich GetWohnsitzbereich(WohnsitzBaseModel inst, IWohnsitzDeutschlandModel wsmD, IWohnsitzAuslandModel wsmA, IWohnsitzAuslandModel wsmS)
        {
            WohnsitzBereich bereich = WohnsitzBereich.Undefined;

            bool instIsD = inst is IWohnsitzDeutschlandModel;
            bool instIsA = inst is IWohnsitzAuslandModel && !ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(inst);
            bool instIsS = inst is IWohnsitzAuslandModel && ModelUtils.IsDescendantOf<IBeziehungenInStaatenModel>(inst);

            if (instIsD)
            {
                bereich = WohnsitzBereich.Deutschland;
            }
            else if (instIsA)
            {
                bereich = WohnsitzBereich.Ausland;
            }
            else if (instIsS)
            {
                bereich = WohnsitzBereich.SMBS;
            }

            return bereich;
        }
    }
}
