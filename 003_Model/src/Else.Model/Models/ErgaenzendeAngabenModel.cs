/*
 * Keeps the ErgaenzendeAngaben list of a declaration, plus four LueckenPruefErgebnis values and a
 * YearMonthRanges value whose setters raise change events. Its main work runs after a model copy.
 * AfterCopyProperties walks the destination's copied list and drops entries that the IIdMapper
 * ignores or cannot map. It also drops generated entries that point at the partner, parent or
 * Auskunftspersonen sections of the source document. Manually added entries are flagged with
 * NachbearbeitungErforderlich, and the numbers of the remaining entries are rewritten through the
 * mapper. IsMADErgaenzendeAngabe reports whether the model sits under an
 * IMADErgaenzendeAngabenModel parent.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using System;
using System.Collections.Generic;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class ErgaenzendeAngabenModel : ModelBase, global::Else.Model.Interfaces.IErgaenzendeAngabenModel
    {
        /// <summary>
        /// Here this is the copy source: the document lookups below read from its document, while
        /// all changes go to dest. mapper.Map is applied both to section DocumentIds and to entry
        /// numbers. When dumper is not null, it gets one trace line for each ignored, manual,
        /// unmapped or renumbered entry.
        /// </summary>
        public override void AfterCopyProperties(Object dest, IIdMapper mapper, Object userData, Object objectData, CopyModelPropertiesDumper dumper)
        {
            var destModel = dest as global::Else.Model.Interfaces.IErgaenzendeAngabenModel;
            if (destModel != null)
            {
                // A destination of another type, or one with a null list, is left untouched.
                if (destModel.ErgaenzendeAngaben != null)
                {
                    // p takes the bP Personalien from the Ue1 declaration if there is one, else
                    // from the Ue23 declaration; the lambda yields null when neither exists.
                    var p = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IPersonalienbPmbPCommonModel>(this, doc => doc.Ue1Sicherheitserklaerung == null ? doc.Ue23Sicherheitserklaerung?.Personalien : doc.Ue1Sicherheitserklaerung.Personalien);
                    // l, the LebensPartnerPersonalien, follows the same Ue1-before-Ue23 order.
                    var l = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IPersonalienLebenspartnerModel>(this, doc => doc.Ue1Sicherheitserklaerung == null ? doc.Ue23Sicherheitserklaerung == null ? null : doc.Ue23Sicherheitserklaerung.LebensPartnerPersonalien : doc.Ue1Sicherheitserklaerung.LebensPartnerPersonalien);
                    // Father (v) and mother (m, next line) are read only from the Ue23
                    // declaration, so their lambdas yield null for a document with only a Ue1
                    // declaration.
                    var v = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IPersonalienElternModel>(this, doc => doc.Ue23Sicherheitserklaerung == null ? null : doc.Ue23Sicherheitserklaerung.AngabenZumVater);
                    var m = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IPersonalienElternModel>(this, doc => doc.Ue23Sicherheitserklaerung == null ? null : doc.Ue23Sicherheitserklaerung.AngabenZurMutter);
                    // a and o (next line) are the own and partner Auskunftspersonen under
                    // ErgaenzendeAngabenMAD of the Ue23 declaration; the lambdas yield null if the
                    // declaration or that section is missing.
                    var a = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IAuskunftspersonenModel>(this, doc => doc.Ue23Sicherheitserklaerung == null || doc.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD == null ? null : doc.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen);
                    var o = DocumentModel.GetDocumentProperty<global::Else.Model.Interfaces.IAuskunftspersonenModel>(this, doc => doc.Ue23Sicherheitserklaerung == null || doc.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD == null ? null : doc.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen);
                    // Walks backwards so that RemoveAt(i) only shifts entries already visited:
                    // with three entries the loop visits indexes 2, 1, 0, and a removal at 1
                    // leaves index 0 where it was.
                    for (int i = destModel.ErgaenzendeAngaben.Count - 1; i >= 0; i--)
                    {
                        var ea = destModel.ErgaenzendeAngaben[i];
                        // Ignored numbers are removed first and skip every rule below, including
                        // the review flag.
                        if (mapper.IsIgnored(ea.Nummer))
                        {
                            if (dumper != null) dumper.WriteLine("EA number '{0}' is ignored by mapper; will be deleted.", ea.Nummer);
                            // The entry's ParentModel is cleared before it leaves the list, a step
                            // repeated at every removal below.
                            ea.ParentModel = null;
                            destModel.ErgaenzendeAngaben.RemoveAt(i);
                            continue;
                        }
                        // Entries with Generiert false are only flagged here; they still go
                        // through the renumbering step at the end.
                        if (!ea.Generiert)
                        {
                            // manuell hinzugefügte Angaben, welche nicht aus anderen Daten generiert wurden, müssen ggf.
                            // nachbearbeitet werden
                            if (dumper != null) dumper.WriteLine("EA number '{0}' is manually added; will be marked for later check.", ea.Nummer);
                            ea.NachbearbeitungErforderlich = true;
                        }
                        var eaDeleted = false;
                        // A generated entry is removed when its current, still unmapped number
                        // equals the mapped DocumentId of a source section it refers to; eaDeleted
                        // then skips renumbering.
                        if (ea.Generiert)
                        {
                            if (l != null)
                            {
                                var lpErgaenzendeAngabenId = mapper.Map(l.DocumentId);
                                // The expected Bemerkung is the
                                // const_Widerspruch_zum_Familienstand resource with its
                                // {Familienstand} placeholder replaced by the bP's Familienstand.
                                // If p or its Familienstand is null, the placeholder becomes an
                                // empty string. The entry is removed only if both its number and
                                // this exact text match.
                                var refFamilienstand = p?.Familienstand ?? "";
                                var eaRefFsWiderspruch = Resources.const_Widerspruch_zum_Familienstand.Replace("{Familienstand}", refFamilienstand);
                                if (lpErgaenzendeAngabenId != null && lpErgaenzendeAngabenId.Equals(ea.Nummer) && eaRefFsWiderspruch.Equals(ea.Bemerkung))
                                {
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                    eaDeleted = true;
                                }
                            }
                            if (v != null || m != null)
                            {
                                // Father and mother are checked one after the other, each with its
                                // own Bemerkung resource: const_Vater_unbekannt for the father,
                                // const_Mutter_unbekannt for the mother.
                                var parentErgaenzendeAngabenId = v != null ? mapper.Map(v.DocumentId) : null;
                                if (parentErgaenzendeAngabenId != null && parentErgaenzendeAngabenId.Equals(ea.Nummer) && Resources.const_Vater_unbekannt.Equals(ea.Bemerkung))
                                {
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                    eaDeleted = true;
                                }
                                parentErgaenzendeAngabenId = m != null ? mapper.Map(m.DocumentId) : null;
                                if (parentErgaenzendeAngabenId != null && parentErgaenzendeAngabenId.Equals(ea.Nummer) && Resources.const_Mutter_unbekannt.Equals(ea.Bemerkung))
                                {
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                    eaDeleted = true;
                                }
                            }
                            if (a != null)
                            {
                                // For both Auskunftspersonen sections a matching number alone is
                                // enough; Bemerkung is not compared.
                                var aaErgaenzendeAngabenId = mapper.Map(a.DocumentId);
                                if (aaErgaenzendeAngabenId != null && aaErgaenzendeAngabenId.Equals(ea.Nummer))
                                {
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                    eaDeleted = true;
                                }
                            }
                            if (o != null)
                            {
                                var paErgaenzendeAngabenId = mapper.Map(o.DocumentId);
                                if (paErgaenzendeAngabenId != null && paErgaenzendeAngabenId.Equals(ea.Nummer))
                                {
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                    eaDeleted = true;
                                }
                            }
                        }
                        // Kept entries are renumbered; a null number and an empty number compare
                        // equal here.
                        if (!eaDeleted)
                        {
                            string destEaNr = mapper.Map(ea.Nummer);
                            // Example: Nummer "7" mapped to "12" is rewritten to "12", and mapped
                            // to null it is removed. An entry whose Nummer and mapping are both
                            // null counts as unchanged and stays.
                            if (!string.Equals(destEaNr ?? "", ea.Nummer ?? ""))
                            {
                                if (destEaNr == null)
                                {
                                    if (dumper != null)
                                        dumper.WriteLine("EA number '{0}' has no destination mapping; will be deleted.", ea.Nummer);
                                    ea.ParentModel = null;
                                    destModel.ErgaenzendeAngaben.RemoveAt(i);
                                }
                                else
                                {
                                    if (dumper != null)
                                        dumper.WriteLine("EA number '{0}' is mapped to '{1}'.", ea.Nummer, destEaNr);
                                    ea.Nummer = destEaNr;
                                }
                            }
                        }
                    }
                }
            }
        }

        public ErgaenzendeAngabenModel()
        {

        }
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_Keine", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? Keine { get; set; }
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_ErgaenzendeAngaben", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<ErgaenzendeAngabenItem> ErgaenzendeAngaben { get; set; }

        /// <summary>
        /// The two Warnungen setters store the value and raise WohnsitzLueckenChanged on every
        /// assignment, even an unchanged one. The two Fehler setters below raise it only when the
        /// value differs by Equals.
        /// </summary>
        private LueckenPruefErgebnis _WohnsitzLueckenWarnungenBP;
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_WohnsitzLueckenBP", UseParentModelAsDisplayFormatArgument = false)]
        public LueckenPruefErgebnis WohnsitzLueckenWarnungenBP
        {
            get
            {
                return _WohnsitzLueckenWarnungenBP;
            }
            set
            {
                _WohnsitzLueckenWarnungenBP = value;
                OnWohnsitzLueckenChanged(this, new EventArgs());
            }
        }

        private LueckenPruefErgebnis _WohnsitzLueckenWarnungenMbP;
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_WohnsitzLueckenMbP", UseParentModelAsDisplayFormatArgument = false)]
        public LueckenPruefErgebnis WohnsitzLueckenWarnungenMbP
        {
            get
            {
                return _WohnsitzLueckenWarnungenMbP;
            }
            set
            {
                _WohnsitzLueckenWarnungenMbP = value;
                OnWohnsitzLueckenChanged(this, new EventArgs());
            }
        }

        private LueckenPruefErgebnis _WohnsitzLueckenFehlerBP;
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_WohnsitzLueckenBP", UseParentModelAsDisplayFormatArgument = false)]
        public LueckenPruefErgebnis WohnsitzLueckenFehlerBP
        {
            get
            {
                return _WohnsitzLueckenFehlerBP;
            }
            set
            {
                // Assigning an equal value neither stores it nor raises the event.
                if (!LueckenPruefErgebnis.Equals(_WohnsitzLueckenFehlerBP, value))
                {
                    _WohnsitzLueckenFehlerBP = value;
                    OnWohnsitzLueckenChanged(this, new EventArgs());
                }
            }
        }

        private LueckenPruefErgebnis _WohnsitzLueckenFehlerMbP;
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_WohnsitzLueckenMbP", UseParentModelAsDisplayFormatArgument = false)]
        public LueckenPruefErgebnis WohnsitzLueckenFehlerMbP
        {
            get
            {
                return _WohnsitzLueckenFehlerMbP;
            }
            set
            {
                if (!LueckenPruefErgebnis.Equals(_WohnsitzLueckenFehlerMbP, value))
                {
                    _WohnsitzLueckenFehlerMbP = value;
                    OnWohnsitzLueckenChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Shared by all four Wohnsitz gap properties; handlers receive this model as sender and an
        /// empty EventArgs.
        /// </summary>
        public event EventHandler<EventArgs> WohnsitzLueckenChanged;
        protected virtual void OnWohnsitzLueckenChanged(object sender, EventArgs e)
        {
            // BeginInvoke starts the handler asynchronously, so the setter returns without waiting
            // for it, and the handler may run on another thread.
            WohnsitzLueckenChanged?.BeginInvoke(sender, e, null, null);
        }

        private YearMonthRanges _AusbildungsLuecken;
        [DisplayNameAttribute(ResourceKey = "propname_ErgaenzendeAngabenModel_AusbildungsLuecken", UseParentModelAsDisplayFormatArgument = false)]
        public YearMonthRanges AusbildungsLuecken
        {
            get
            {
                return _AusbildungsLuecken;
            }
            set
            {
                // Same change rule as the Fehler properties: assigning an equal value raises no
                // event.
                if (!YearMonthRanges.Equals(_AusbildungsLuecken, value))
                {
                    _AusbildungsLuecken = value;
                    OnAusbildungsLueckenChanged(this, new EventArgs());
                }
            }
        }

        public event EventHandler<EventArgs> AusbildungsLueckenChanged;
        protected virtual void OnAusbildungsLueckenChanged(object sender, EventArgs e)
        {
            AusbildungsLueckenChanged?.BeginInvoke(sender, e, null, null);
        }

        /// <summary>
        /// Marked Ignore for the view model; true exactly when the direct ParentModel implements
        /// IMADErgaenzendeAngabenModel.
        /// </summary>
        [ViewModelPropertyAttribute(Ignore = true)]
        public Boolean IsMADErgaenzendeAngabe
        {
            get
            {
                bool isErg = false;
                if (ParentModel is global::Else.Model.Interfaces.IMADErgaenzendeAngabenModel)
                {
                    isErg = true;
                }
                return isErg;
            }
        }
    }
}
