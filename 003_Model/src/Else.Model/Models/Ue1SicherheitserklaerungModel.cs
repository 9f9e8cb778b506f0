/*
 * Builds one security-declaration model as a tree of section submodels, each linked back to this
 * model through ParentModel and numbered with a DocumentId from "1.1" to "14" in creation order.
 * The person kind is fixed at construction and decides only whether the SiBe choice starts as
 * false. GetSollAbweichung reads the submodels and counts how many findings need manual review and
 * how many need manual inquiry, and can also log a German reason text for each finding.
 * CreateC15Daten copies name, birth and address data of either the bP or the partner into a new
 * C15Daten object. SubModels and the static CopyToAuftragsDaten expose the tree to generic model
 * code and to order data.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.Models
{
    /// <summary>
    /// The 'UE1_SicherheitserklaerungModel' class
    /// </summary>
    [ViewModelAttribute()]
    public  class Ue1SicherheitserklaerungModel : ModelBase, IUe1SicherheitserklaerungModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Ue1SicherheitserklaerungModel(DeclarationPersonKind personKind)            
        {
            // The person kind has only a private setter, so it stays as given here for the model's
            // lifetime; the only branch on it below is the SiBe default.
            this.PersonKind = personKind;
            // Each submodel is created with ParentModel set to this model, so it can reach the
            // declaration it belongs to; the DocumentId set right after gives the section number.
            this.Personalien = new PersonalienUe1Model() { ParentModel = this  };
            // Section 1 is split into "1.1" personal data, "1.2" residences in Germany and "1.3"
            // residences abroad; later sections use plain numbers "2" to "14".
            this.Personalien.DocumentId = "1.1";
            // All eight marital-status flags of the bP start as false, so a new declaration has no
            // status preselected.
            this.Personalien.FamilienstandGetrennt = false;
            this.Personalien.FamilienstandLedig = false;
            this.Personalien.FamilienstandVerheiratet = false;
            this.Personalien.FamilienstandGeschieden = false;
            this.Personalien.FamilienstandVerwitwet = false;
            this.Personalien.FamilienstandGemeinschaft = false;
            this.Personalien.FamilienstandLebenspartnerschaft = false;
            this.Personalien.FamilienstandLebenspartnerVerstorben = false;
            // The residence submodels keep their lists; GetSollAbweichung later reads
            // WohnsitzeDeutschland.Wohnsitze for gap and overlap checks and
            // WohnsitzeAusland.Wohnsitze for the state check.
            this.WohnsitzeDeutschland = new WohnsitzDeutschlandModel() { ParentModel = this  };
            this.WohnsitzeDeutschland.DocumentId = "1.2";
            this.WohnsitzeAusland = new WohnsitzAuslandModel() { ParentModel = this  };
            this.WohnsitzeAusland.DocumentId = "1.3";
            this.LebensPartnerPersonalien = new PersonalienLebenspartnerModel() { ParentModel = this  };
            this.LebensPartnerPersonalien.DocumentId = "2";
            // The partner's eight marital-status flags start as false, the same as the bP's, so
            // neither person begins with a status chosen.
            this.LebensPartnerPersonalien.FamilienstandGetrennt = false;
            this.LebensPartnerPersonalien.FamilienstandLedig = false;
            this.LebensPartnerPersonalien.FamilienstandVerheiratet = false;
            this.LebensPartnerPersonalien.FamilienstandGeschieden = false;
            this.LebensPartnerPersonalien.FamilienstandVerwitwet = false;
            this.LebensPartnerPersonalien.FamilienstandGemeinschaft = false;
            this.LebensPartnerPersonalien.FamilienstandLebenspartnerschaft = false;
            this.LebensPartnerPersonalien.FamilienstandLebenspartnerVerstorben = false;
            this.WeiterePersonalien = new WeiterePersonalienModel() { ParentModel = this  };
            this.WeiterePersonalien.DocumentId = "3";
            this.InternetPraesenz = new MADInternetSozialeNetzeModel() { ParentModel = this  };
            this.InternetPraesenz.DocumentId = "4";
            this.FinanzielleSituation = new FinanzielleSituationModel() { ParentModel = this  };
            this.FinanzielleSituation.DocumentId = "5";
            // The two Gespraech flags of the financial section start as an explicit false;
            // GetSollAbweichung counts each only when it is true, so a new model adds nothing for
            // them.
            this.FinanzielleSituation.Gespraech = false;
            this.FinanzielleSituation.ZwangsvollstreckungenGespraech = false;
            this.KontakteNachrichtendienste = new KontakteNachrichtendiensteModel() { ParentModel = this  };
            this.KontakteNachrichtendienste.DocumentId = "6";
            // Gespraech starts false here and in sections 7, 9 and 11 as well, so none of these
            // counts as a requested talk until someone sets it.
            this.KontakteNachrichtendienste.Gespraech = false;
            this.BeziehungenKriminelleVereinigungen = new BeziehungenKriminelleVereinigungenModel() { ParentModel = this  };
            this.BeziehungenKriminelleVereinigungen.DocumentId = "7";
            this.BeziehungenKriminelleVereinigungen.Gespraech = false;
            this.BeziehungenInStaaten = new BeziehungenInStaatenModel() { ParentModel = this  };
            this.BeziehungenInStaaten.DocumentId = "8";
            // The two residence subsections take their ids from the parent id just set, so "8"
            // becomes "8.1" for WohnsitzeBP and "8.2" for WohnsitzeMbP; the parent id must be
            // assigned first, or the children are built from the old value.
            this.BeziehungenInStaaten.WohnsitzeBP.DocumentId = this.BeziehungenInStaaten.DocumentId + ".1";
            this.BeziehungenInStaaten.WohnsitzeMbP.DocumentId = this.BeziehungenInStaaten.DocumentId + ".2";
            this.BeziehungenVerfassungsfeindlicheOrganisationen = new BeziehungenVerfassungsfeindlicheOrganisationenModel() { ParentModel = this  };
            this.BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId = "9";
            this.BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech = false;
            this.AnhaengigeVerfahren = new AnhaengigeVerfahrenModel() { ParentModel = this  };
            this.AnhaengigeVerfahren.DocumentId = "10";
            this.Sonstiges = new SonstigesModel() { ParentModel = this  };
            this.Sonstiges.DocumentId = "11";
            this.Sonstiges.Gespraech = false;
            this.ErgaenzendeAngaben = new ErgaenzendeAngabenModel() { ParentModel = this  };
            this.ErgaenzendeAngaben.DocumentId = "12";
            this.PersoenlichesGespraech = new PersoenlichesGespraechModel() { ParentModel = this  };
            this.PersoenlichesGespraech.DocumentId = "13";
            // Only for MADEmployee is SiBe set to false; for every other person kind it keeps
            // whatever value the submodel starts with.
            if (personKind == DeclarationPersonKind.MADEmployee)
            {
                this.PersoenlichesGespraech.SiBe = false;
            }
            this.Erreichbarkeiten = new ErreichbarkeitModel() { ParentModel = this  };
            this.Erreichbarkeiten.DocumentId = "14";
            // Contact subsections take their ids from the parent, so "14" becomes "14.1" for
            // KontaktBp and "14.2" for KontaktMbp; the parent id must be set before these two
            // lines.
            this.Erreichbarkeiten.KontaktBp.DocumentId = this.Erreichbarkeiten.DocumentId + ".1";
            this.Erreichbarkeiten.KontaktMbp.DocumentId = this.Erreichbarkeiten.DocumentId + ".2";
        }

        /// <summary>
        /// Person is a: BP, MAD, MbP
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_PersonKind")]
        [ViewModelPropertyAttribute(DoNotCopy=true)]
        public DeclarationPersonKind PersonKind { get; private set; }

        /// <summary>
        /// Personalien
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_Personalien")]
        public IPersonalienUe1Model Personalien { get; private set; }

        /// <summary>
        /// Wohnsitze in Deutschland
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_WohnsitzeDeutschland")]
        public IWohnsitzDeutschlandModel WohnsitzeDeutschland { get; private set; }

        /// <summary>
        /// Wohnsitze im Ausland
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_WohnsitzeAusland")]
        public IWohnsitzAuslandModel WohnsitzeAusland { get; private set; }

        /// <summary>
        /// Personalien des Lebenspartners
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_LebensPartnerPersonalien")]
        public IPersonalienLebenspartnerModel LebensPartnerPersonalien { get; private set; }

        /// <summary>
        /// Weitere mitbetroffene Personen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_WeiterePersonalien")]
        public IWeiterePersonalienModel WeiterePersonalien { get; private set; }

        /// <summary>
        /// Internetpräsenz / Soziale Netzwerke
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_InternetPraesenz")]
        public IMADInternetSozialeNetzeModel InternetPraesenz { get; private set; }

        /// <summary>
        /// Finanzielle Situation
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_FinanzielleSituation")]
        public IFinanzielleSituationModel FinanzielleSituation { get; private set; }

        /// <summary>
        /// Kontakte/Beziehungen/Verbindungen/Verpflichtungen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_KontakteNachrichtendienste")]
        public IKontakteNachrichtendiensteModel KontakteNachrichtendienste { get; private set; }

        /// <summary>
        /// Kontakte/Beziehungen/Verbindungen/Verpflichtungen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_BeziehungenInStaaten")]
        public IBeziehungenInStaatenModel BeziehungenInStaaten { get; private set; }

        /// <summary>
        /// Kontakte/Beziehungen/Verbindungen/Verpflichtungen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_BeziehungenKriminelleVereinigungen")]
        public IBeziehungenKriminelleVereinigungenModel BeziehungenKriminelleVereinigungen { get; private set; }

        /// <summary>
        /// Kontakte/Beziehungen/Verbindungen/Verpflichtungen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_BeziehungenVerfassungsfeindlicheOrganisationen")]
        public IBeziehungenVerfassungsfeindlicheOrganisationenModel BeziehungenVerfassungsfeindlicheOrganisationen { get; private set; }

        /// <summary>
        /// Anhängige Verfahren
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_AnhaengigeVerfahren")]
        public IAnhaengigeVerfahrenModel AnhaengigeVerfahren { get; private set; }

        /// <summary>
        /// Kontakte/Beziehungen/Verbindungen/Verpflichtungen
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_Sonstiges")]
        public ISonstigesModel Sonstiges { get; private set; }

        /// <summary>
        /// Ergänzende Angaben
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_ErgaenzendeAngaben")]
        public IErgaenzendeAngabenModel ErgaenzendeAngaben { get; private set; }

        /// <summary>
        /// Persönliches Gespräch
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_PersoenlichesGespraech")]
        public IPersoenlichesGespraechModel PersoenlichesGespraech { get; private set; }

        /// <summary>
        /// Erreichbarkeit
        /// </summary>
        [DisplayNameAttribute(ResourceKey = "propname_Ue1SicherheitserklaerungModel_Erreichbarkeiten")]
        public IErreichbarkeitModel Erreichbarkeiten { get; private set; }

        /// <summary>
        /// Ermittle Maß der Abweichung hinsichtlich der geforderten Durchsichten und Anfragen.
        /// </summary>
        public void GetSollAbweichung(ref int erfordertManuelleDurchsicht, ref int erfordertManuelleAnfrage, List<string> durchsichtProtokoll = null, List<string> anfrageProtokoll = null )
        {
            // Both counters are passed by ref but reset here, so any value the caller passes in is
            // dropped; each check below adds at most one, no matter how many entries match it. The
            // two protocol lists are optional and are only appended to, never cleared.
            erfordertManuelleDurchsicht = 0;
            erfordertManuelleAnfrage = 0;
            // The bP birthday and the reference date come from DocumentModel helpers that take
            // this model; every age check in the method compares against this same reference date.
            Date? bpGeburtstag = DocumentModel.GetGeburtstag(this);
            Date today = DocumentModel.GetDocumentHeute(this);

            // With no known birthday the age check is skipped and adds nothing.
            if (bpGeburtstag != null)
            {
                // Counts when the bP has reached 80: on the 80th birthday the cutoff is one day
                // after the birthday, so the test is true; for someone who turns 80 tomorrow the
                // cutoff equals the birthday and the test is false.
                if ( today.AddYears(-80).AddDays(1) > bpGeburtstag )
                {
                    erfordertManuelleDurchsicht++;
                    if ( durchsichtProtokoll != null )
                    { 
                        durchsichtProtokoll.Add("bP Alter über 80");
                    }
                }
            }

            // The state test gets both the stored state value and its free text, so a match on
            // either one can trigger the finding.
            if (StatePredicates.MatchesSMBSState(Personalien.Geburtsstaat, Personalien.GeburtsstaatText))
            {
                erfordertManuelleDurchsicht++;
                if (durchsichtProtokoll != null)
                {
                    durchsichtProtokoll.Add( "bP Geburtsstaat ist SMBS Land");
                }
            }

            if (Personalien.Staatsangehoerigkeiten != null)
            {
                // Exists stops at the first matching nationality, so three matching nationalities
                // still add only one review; a null list is skipped by the check above.
                if (Personalien.Staatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add( "bP Staatsangehörigkeit zu SMBS Land");
                    }
                }
            }

            if (Personalien.FruehereStaatsangehoerigkeiten != null)
            {
                if (Personalien.FruehereStaatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add( "frühere bP Staatsangehörigkeit zu SMBS Land");
                    }
                }
            }

            // Residences abroad are fetched through the DocumentModel helper and passed to the gap
            // checker together with the German residences, so time spent abroad can be taken into
            // account when gaps are judged.
            var planEvents = DocumentModel.GetAuslandsWohnsitze(this);

            // The gap checker comes from DocumentModel and may be null; in that case the gap check
            // is skipped and adds nothing.
            var p = DocumentModel.GetWohnsitzLueckenPruefer(this, true);

            if (p != null)
            {
                if (p.HatLueckenGemaessVerfuegung(WohnsitzeDeutschland.Wohnsitze, planEvents))
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Lücken in bP Wohnsitzen");
                    }
                }
            }

            // Any overlap at all counts: the sequence of overlapping main residences only has to
            // be non-empty, and five overlaps add the same single review as one.
            if (WohnsitzLueckenPruefer.UeberlappendeHauptwohnsitze(WohnsitzeDeutschland.Wohnsitze, WohnsitzeDeutschland.DocumentId, true).Count() > 0)
            {
                erfordertManuelleDurchsicht++;
                if (durchsichtProtokoll != null)
                {
                    durchsichtProtokoll.Add("Hauptwohnsitzüberlappungen in bP Wohnsitzen");
                }
            }

            // Each null level (submodel, list) skips the check instead of throwing; foreign
            // residences are matched on state value and state text.
            if (WohnsitzeAusland != null)
            {
                if (WohnsitzeAusland.Wohnsitze != null)
                {
                    if (WohnsitzeAusland.Wohnsitze.Exists(x => StatePredicates.MatchesSMBSState(x.Staat, x.StaatText)))
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Auslandswohnsitze der bP in SMBS Staaten");
                        }
                    }
                }
            }

            // Inconsistency check: the bP states a partner exists, but the partner section is
            // marked Entfaellt; an unanswered PartnerVorhanden counts as false and does not
            // trigger it.
            if (LebensPartnerPersonalien != null)
            {
                if (this.Personalien.PartnerVorhanden.GetValueOrDefault(false) == true)
                {
                    if (LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false))
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Widerspruch bP-Familienstandangaben/Lebenspartnerangaben");
                        }
                    }
                }
            }

            if (LebensPartnerPersonalien != null)
            {
                // The partner checks run unless the partner section is marked Entfaellt; an
                // unanswered Entfaellt counts as false, so the checks still run.
                if (!LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false))
                {
                    // A non-empty partner name adds one manual inquiry, not a review; this and the
                    // Entfaellt check for further persons are the only two places that raise the
                    // inquiry count, so it ends between 0 and 2.
                    if (!string.IsNullOrEmpty(LebensPartnerPersonalien.Name))
                    {
                        erfordertManuelleAnfrage++;
                        if (anfrageProtokoll != null)
                        {
                            anfrageProtokoll.Add("mbP Name angegeben");
                        }
                    }

                    // Uses the same 80-year cutoff as the bP check, against the same reference
                    // date; a missing partner birthday skips it.
                    Date? lebenspartnerGeburtstag = DocumentModel.GetLebenspartnerGeburtstag(this);
                    if (lebenspartnerGeburtstag != null)
                    {
                        if (today.AddYears(-80).AddDays(1) > lebenspartnerGeburtstag)
                        {
                            erfordertManuelleDurchsicht++;
                            if (durchsichtProtokoll != null)
                            {
                                durchsichtProtokoll.Add("mbP Alter über 80");
                            }
                        }
                    }

                    // The partner's state checks run even when no partner name was given, as long
                    // as the section is not marked Entfaellt.
                    if (StatePredicates.MatchesSMBSState(LebensPartnerPersonalien.Geburtsstaat, LebensPartnerPersonalien.GeburtsstaatText))
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("mbP Geburtsstaat ist SMBS Land");
                        }
                    }

                    if (LebensPartnerPersonalien.Staatsangehoerigkeiten != null)
                    {
                        if (LebensPartnerPersonalien.Staatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
                        {
                            erfordertManuelleDurchsicht++;
                            if (durchsichtProtokoll != null)
                            {
                                durchsichtProtokoll.Add("mbP Staatsangehörigkeit zu SMBS Land");
                            }
                        }
                    }

                    if (LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten != null)
                    {
                        if (LebensPartnerPersonalien.FruehereStaatsangehoerigkeiten.Exists(x => StatePredicates.MatchesSMBSState(x.Nationality, x.NationalityText)))
                        {
                            erfordertManuelleDurchsicht++;
                            if (durchsichtProtokoll != null)
                            {
                                durchsichtProtokoll.Add("frühere mbP Staatsangehörigkeit zu SMBS Land");
                            }
                        }
                    }
                }
            }

            if (WeiterePersonalien != null)
            {
                if (WeiterePersonalien.WeiterePersonen != null)
                {
                    // One review if any further person's birth state matches, counted once for the
                    // whole list.
                    if (WeiterePersonalien.WeiterePersonen.Exists(x => StatePredicates.MatchesSMBSState(x.Geburtsstaat, x.GeburtsstaatText)))
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Weitere Person Geburtsstaat ist SMBS-Staat");
                        }
                    }

                    // This inquiry is only reached when the WeiterePersonen list is non-null; an
                    // unanswered Entfaellt counts as not ticked and adds the inquiry.
                    if (!WeiterePersonalien.Entfaellt.GetValueOrDefault(false))
                    {
                        erfordertManuelleAnfrage++;
                        if (anfrageProtokoll != null)
                        {
                            anfrageProtokoll.Add("Weitere Personen Entfällt nicht ausgewählt");
                        }
                    }

                    // Nested Exists: one review if any further person has any matching
                    // nationality, counted once for the whole list.
                    if (WeiterePersonalien.WeiterePersonen.Exists(x => x.Staatsangehoerigkeiten.Exists(y => StatePredicates.MatchesSMBSState(y.Nationality, y.NationalityText))))
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Weitere Person mit einer SMBS-Staatsangehörigkeit");
                        }
                    }
                }
            }

            if (FinanzielleSituation != null)
            {
                if (FinanzielleSituation.Verpflichtungen != null)
                {
                    // Only an explicit "no" counts; an unanswered value (null) is skipped by the
                    // check above.
                    if (FinanzielleSituation.Verpflichtungen == false)
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Finanzielle Verpflichtungen nachkommen -> Nein");
                        }
                    }
                }

                if (FinanzielleSituation.Zwangsvollstreckungen != null)
                {
                    // Only an explicit "yes" to enforcement measures counts; null is skipped.
                    if (FinanzielleSituation.Zwangsvollstreckungen == true)
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Finanzielle Verpflichtungen Zwangsvollstreckungen -> Ja");
                        }
                    }
                }

                // The talk flags use GetValueOrDefault(false), so unanswered is treated like "no"
                // and adds nothing.
                if (FinanzielleSituation.Gespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Finanzielle Verpflichtungen Gespräch -> Ja");
                    }
                }

                if (FinanzielleSituation.ZwangsvollstreckungenGespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Finanzielle Verpflichtungen Zwangsvollstreckungen Gespräch -> Ja");
                    }
                }
            }

            if (KontakteNachrichtendienste != null)
            { 
                if (KontakteNachrichtendienste.Kontakte != null)
                {
                    // Only an explicit true counts; an unanswered value is skipped.
                    if (KontakteNachrichtendienste.Kontakte == true)
                    {
                        erfordertManuelleDurchsicht++;
                        if (durchsichtProtokoll != null)
                        {
                            durchsichtProtokoll.Add("Kontakte zu ausländischen Nachrichtendiensten -> Ja");
                        }

                    }
                }

                if (KontakteNachrichtendienste.Gespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Kontakte zu ausländischen Nachrichtendiensten, Gespräch -> Ja");
                    }

                }
            }

            if (BeziehungenInStaaten != null)
            { 
                // Unlike the other flags, this test counts when Keine is false or unanswered,
                // because GetValueOrDefault(false) turns null into false; only an explicit true
                // for Keine avoids the review. The same holds for WohnsitzeMbP below.
                if (BeziehungenInStaaten.WohnsitzeBP.Keine.GetValueOrDefault(false) == false)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen in Staaten, bP Wohnsitze -> Keine = false");
                    }

                }

                if (BeziehungenInStaaten.WohnsitzeMbP.Keine.GetValueOrDefault(false) == false)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen in Staaten, mbP Wohnsitze -> Keine = false");
                    }
                }

                // The travel, relatives and other-relations flags each add one review only when
                // they are explicitly true.
                if (BeziehungenInStaaten.ReisenInStaaten.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen in Staaten, Reisen -> Ja");
                    }
                }

                if (BeziehungenInStaaten.AngehoerigeInStaaten.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen in Staaten, Angehörige -> Ja");
                    }
                }

                if (BeziehungenInStaaten.SonstigeBeziehungenZuStaaten.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen in Staaten, Sonstige Beziehungen -> Ja");
                    }
                }
            }

            if (BeziehungenKriminelleVereinigungen != null)
            { 
                // Relations and the related talk wish are counted separately, so both set adds two
                // reviews.
                if (BeziehungenKriminelleVereinigungen.Beziehungen.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen zu kriminellen oder terroristischen Vereinigungen -> Ja");
                    }
                }

                if (BeziehungenKriminelleVereinigungen.Gespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen zu kriminellen oder terroristischen Vereinigungen, Gespräch -> Ja");
                    }
                }
            }

            if (BeziehungenVerfassungsfeindlicheOrganisationen != null)
            { 
                if (BeziehungenVerfassungsfeindlicheOrganisationen.Beziehungen.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen zu verfassunsgfeindlichen Organisationen -> Ja");
                    }
                }

                if (BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Beziehungen zu verfassunsgfeindlichen Organisationen, Gespräch -> Ja");
                    }
                }
            }

            if (AnhaengigeVerfahren != null)
            { 
                // Pending proceedings and convictions abroad each add one review when explicitly
                // true.
                if (AnhaengigeVerfahren.Verfahren.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Anhängige Strafverfahren -> Ja");
                    }
                }

                if (AnhaengigeVerfahren.AuslandsVerurteilungen.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Verurteilungen im Ausland -> Ja");
                    }

                }
            }

            if (Sonstiges != null)
            { 
                // Other circumstances and the related talk wish are counted separately; unanswered
                // counts as false.
                if (Sonstiges.SonstigeUmstaende.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Sonstige Umstände -> Ja");
                    }
                }

                if (Sonstiges.Gespraech.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Sonstige Umstände, Gespräch -> Ja");
                    }
                }
            }

            if (PersoenlichesGespraech != null)
            { 
                // A talk wish with SiBe and one with MAD are separate findings, so ticking both
                // adds two reviews.
                if (PersoenlichesGespraech.SiBe.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> SiBe");
                    }
                }

                if (PersoenlichesGespraech.MAD.GetValueOrDefault(false) == true)
                {
                    erfordertManuelleDurchsicht++;
                    if (durchsichtProtokoll != null)
                    {
                        durchsichtProtokoll.Add("Gewünschtes persönliches Gespräch -> MAD");
                    }
                }
            }
        }


        /// <inheritdoc />
        public IC15Daten CreateC15Daten( bool bP )
        {
            // The barcode is copied only when the parent is an IDocumentModel; otherwise it keeps
            // whatever C15Daten sets by default.
            C15Daten c15 = new C15Daten();
            if (this.ParentModel is IDocumentModel)
            {
                c15.Barcode = (this.ParentModel as IDocumentModel).VorgangsInformationen.Barcode;
            }
            // The bP argument is stored on the result and decides which person's data fills it:
            // true takes Personalien, false takes LebensPartnerPersonalien.
            c15.IsPersonBp = bP;

            YearMonth todayYM = new YearMonth(DocumentModel.GetDocumentHeute(this));
            
            if ( bP )
            {
                // The birthday comes from the same DocumentModel helper that GetSollAbweichung
                // uses, so both see the same value; it may be null and is stored as is.
                Date? birthday = DocumentModel.GetGeburtstag(this);

                c15.Name = this.Personalien.NameKomplett;
                c15.Rufname = this.Personalien.Rufname;
                // Each name list is wrapped in a new List, so adding or removing entries in c15
                // does not change the model's lists; the item objects themselves are shared.
                c15.WeitereVornamen = new List<VornameItem>(this.Personalien.WeitereVornamen);
                c15.FruehereNamen = new List<FruehererNameItem>(this.Personalien.FruehereNamen);
                c15.FruehereVornamen = new List<FruehererVornameItem>(this.Personalien.FruehereVornamen);
                c15.GeburtsDatum = birthday;
                c15.GeburtsOrt = this.Personalien.Geburtsort;

                // With no German residence submodel the current address becomes an empty string
                // instead of null.
                c15.DerzeitigeAnschrift = this.WohnsitzeDeutschland != null ? this.WohnsitzeDeutschland.DerzeitigeAnschrift : "";
                c15.WohnsitzeDDR = new List<WohnsitzDDRItem>();
                if ( this.WohnsitzeDeutschland !=null )
                { 
                    if ( this.WohnsitzeDeutschland.WohnsitzeDDR !=null )
                    {
                        // Each DDR residence is rebuilt as a new item that carries only Anschrift,
                        // so the result holds no other field of the source items and no reference
                        // to them.
                        foreach (WohnsitzDDRItem x in this.WohnsitzeDeutschland.WohnsitzeDDR)
                        {
                            var newObj = new WohnsitzDDRItem();
                            newObj.Anschrift = x.Anschrift;
                            c15.WohnsitzeDDR.Add(newObj);
                        }
                    }
                }
            }
            else
            {
                // The partner birthday is fetched through its own DocumentModel helper and stored
                // as GeburtsDatum, null included.
                Date? lpBirthday = DocumentModel.GetLebenspartnerGeburtstag(this);
                if ( lpBirthday!=null )
                {
                    var lpBirthdayYM = new YearMonth((lpBirthday.Value.AddYears(18)));
                }
                // Name fields come from the partner submodel, which the constructor always
                // creates, and the name lists are wrapped in new Lists as in the bP branch.
                c15.Name = this.LebensPartnerPersonalien.NameKomplett;
                c15.Rufname = this.LebensPartnerPersonalien.Rufname;
                c15.WeitereVornamen = new List<VornameItem>(this.LebensPartnerPersonalien.WeitereVornamen);
                c15.FruehereNamen = new List<FruehererNameItem>(this.LebensPartnerPersonalien.FruehereNamen);
                c15.FruehereVornamen = new List<FruehererVornameItem>(this.LebensPartnerPersonalien.FruehereVornamen);
                c15.GeburtsDatum = lpBirthday;
                c15.GeburtsOrt = this.LebensPartnerPersonalien.Geburtsort;

                // For the partner the address is always empty and the DDR list always empty,
                // whatever the residence submodels hold.
                c15.DerzeitigeAnschrift = "";
                c15.WohnsitzeDDR = new List<WohnsitzDDRItem>();

            }
            return c15;
        }

        /// <summary>
        /// Gets a list of the submodels of this model.
        /// </summary>
        [ViewModelPropertyAttribute(Ignore=true)]
        public override IEnumerable<IModel> SubModels { 
            // The iterator runs again on each enumeration, so it always reflects the current
            // properties; it yields in the same order the constructor creates them, which follows
            // the DocumentId order.
            get { 
                // A null submodel is skipped rather than yielded, so callers only ever receive
                // non-null models.
                if ( Personalien != null )
                {
                    yield return this.Personalien;
                }
                if (WohnsitzeDeutschland != null)
                {
                    yield return this.WohnsitzeDeutschland;
                }
                if ( WohnsitzeAusland !=null )
                { 
                    yield return this.WohnsitzeAusland;
                }
                if (LebensPartnerPersonalien != null)
                {
                    yield return this.LebensPartnerPersonalien;
                }
                if (WeiterePersonalien != null)
                {
                    yield return this.WeiterePersonalien;
                }
                if (InternetPraesenz != null)
                {
                    yield return this.InternetPraesenz;
                }
                if (FinanzielleSituation != null)
                {
                    yield return this.FinanzielleSituation;
                }
                if (KontakteNachrichtendienste != null)
                {
                    yield return this.KontakteNachrichtendienste;
                }
                if (BeziehungenInStaaten != null)
                {
                    yield return this.BeziehungenInStaaten;
                }
                if (BeziehungenKriminelleVereinigungen != null)
                {
                    yield return this.BeziehungenKriminelleVereinigungen;
                }
                if (BeziehungenVerfassungsfeindlicheOrganisationen != null)
                {
                    yield return this.BeziehungenVerfassungsfeindlicheOrganisationen;
                }
                if (AnhaengigeVerfahren != null)
                {
                    yield return this.AnhaengigeVerfahren;
                }
                if ( Sonstiges != null )
                {
                    yield return this.Sonstiges;
                }
                if (ErgaenzendeAngaben != null)
                {
                    yield return this.ErgaenzendeAngaben;
                }
                if (PersoenlichesGespraech != null)
                {
                    yield return this.PersoenlichesGespraech;
                }
                if (Erreichbarkeiten != null)
                {
                    yield return this.Erreichbarkeiten;
                }
            }
        }


        /// <summary>
        /// Copy data to the AuftragsDaten.
        /// </summary>
        public static void CopyToAuftragsDaten(IUe1SicherheitserklaerungModel u1Sicherheitserklaerung, IAuftragSicherheitserklaerungModel auftragSicherheitserklaerung)
        {
            // Both arguments are required; a null one throws ArgumentNullException naming that
            // parameter before anything is written.
            if (u1Sicherheitserklaerung == null)
            {
                throw new ArgumentNullException(nameof(u1Sicherheitserklaerung));
            }
            if (auftragSicherheitserklaerung == null)
            {
                throw new ArgumentNullException(nameof(auftragSicherheitserklaerung));
            }

            var lpl = u1Sicherheitserklaerung.LebensPartnerPersonalien;

            // The partner counts as present only when the partner section exists and is not marked
            // Entfaellt; an unanswered Entfaellt counts as not ticked, so PartnerVorhanden becomes
            // true. The bP's own PartnerVorhanden answer is not read here.
            auftragSicherheitserklaerung.PartnerVorhanden = (lpl != null) && (!lpl.Entfaellt.GetValueOrDefault(false));

            // MbPVorhanden is always set to false by this method.
            auftragSicherheitserklaerung.MbPVorhanden = false;

            // The personal data is copied last, by the static method of PersonalienUe1Model, into
            // the same order object.
            PersonalienUe1Model.CopyToAuftragsDaten(u1Sicherheitserklaerung.Personalien, auftragSicherheitserklaerung);                
        }
    }
}
