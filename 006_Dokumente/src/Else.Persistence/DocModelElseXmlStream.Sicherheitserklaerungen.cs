/*
 * Converts a security declaration document model to and from the ELSE object graph generated from
 * the XSD. On writing, DocModelToElseXsd builds the skeleton for the declaring person (bP). It
 * then takes either the SÜ1 or the SÜ2/SÜ3 branch, depending on which declaration is set, and
 * finishes by copying the process information and stamping version fields. On reading,
 * ElseXsdToDocModel rejects other document versions and initialises the model with person and
 * check kinds. The declaration that exists after that decides which reader runs. Writers allocate
 * every XSD container before calling the section helpers, because those helpers fill existing
 * objects rather than create them.
 */
using System;

using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using Else.Xsd;

namespace Else.Persistence
{
    /// <summary>
    ///   Provides methods to stream a document model to ELSE XML (XSD class representation)
    /// </summary>
    public partial class DocModelElseXmlStream
    {
        #region Private helper (static) methods

        /// <summary>
        ///   Transformation: Document model >>> ELSE XML model
        /// </summary>
        /// <param name="docModel"> Document model as source </param>
        /// <param name="elseXsd"> ELSE XML model as destination </param>
        private static void DocModelToElseXsd(IDocumentModel docModel, ELSE elseXsd) {
            // The bP skeleton is built for both declaration kinds, because each branch passes
            // bP.Personalien, bP.WohnsitzeDeu and bP.WohnsitzeAus straight into helpers that only
            // fill these objects.
            elseXsd.bP = new tbP();
            elseXsd.bP.Personalien = new tbPPersonalien();
            elseXsd.bP.Personalien.Namen = new tNamen();
            elseXsd.bP.Personalien.Ident = new tIdent();
            elseXsd.bP.Personalien.Sonstiges = new tbPSonstiges();
            elseXsd.bP.Personalien.Arbeitgeber = new tArbeitgeber();

            elseXsd.bP.WohnsitzeDeu = new tWohnsitzeDeu();
            elseXsd.bP.WohnsitzeAus = new tWohnsitzeAus();

            // Only one declaration is written. When both are set, SÜ1 takes precedence, and the
            // reader below applies the same precedence.
            if (docModel.Ue1Sicherheitserklaerung != null)
                Ue1SicherheitserklaerungToXsd(docModel.Ue1Sicherheitserklaerung, elseXsd);
            else if (docModel.Ue23Sicherheitserklaerung != null)
                Ue23SicherheitserklaerungToXsd(docModel.Ue23Sicherheitserklaerung, elseXsd);

            // This must run after the branch, because it writes into TechnischeDaten, which only
            // the two branch methods allocate.
            VorgangsinformationenToXsd(docModel.VorgangsInformationen, elseXsd);
            elseXsd.Text = null;
            // ElseXsdToDocModel compares this exact value on reload, so changing
            // ElseDocumentVersionVersion makes files saved with the old value unreadable.
            // ApplicationVersion records the build that wrote the file.
            elseXsd.Version = Persistence.ElseDocumentVersionVersion;
            elseXsd.ApplicationVersion = ApplicationInfoHelper.Instance.BuildVersion;
        }

        /// <summary>
        ///   Transformation: ELSE XML model >>> Document model
        /// </summary>
        /// <param name="elseXsd"> ELSE XML model as source </param>
        /// <param name="docModel"> Document model as destination </param>
        /// <param name="personKind"> Person kind to use in case parameter is not equal to DeclarationPersonKind.Undefined </param>
        /// <param name="checkKind"> Check kind to use in case parameter is not equal to DeclarationCheckKind.Undefined </param>
        private static void ElseXsdToDocModel(
            ELSE elseXsd,
            IDocumentModel docModel,
            DeclarationPersonKind personKind = DeclarationPersonKind.Undefined,
            DeclarationCheckKind checkKind = DeclarationCheckKind.Undefined
        ) {
            // Any value other than the current document version raises FileLoadException before
            // docModel is touched, so a rejected file leaves the model unchanged.
            if (elseXsd.Version != Persistence.ElseDocumentVersionVersion)
                throw new System.IO.FileLoadException();

            // Init runs first because the checks below look at the model's declarations only after
            // it. An explicit parameter overrides the kind stored in the file, and Undefined falls
            // back to converting InspectionPerson or InspectionType. Example: with personKind
            // Undefined and checkKind Ue3, the person kind comes from the XML while the check kind
            // is forced to Ue3.
            docModel.Init(
                personKind == DeclarationPersonKind.Undefined ? DocModelCommonXmlStream.InspectionPersonToDeclarationPersonKind(elseXsd.InspectionPerson) : personKind,
                checkKind == DeclarationCheckKind.Undefined ? DocModelCommonXmlStream.InspectionTypeToDeclarationCheckKind(elseXsd.InspectionType) : checkKind
            );

            if (docModel.Ue1Sicherheitserklaerung != null)
                XsdToUe1Sicherheitserklaerung(elseXsd, docModel.Ue1Sicherheitserklaerung);
            else if (docModel.Ue23Sicherheitserklaerung != null)
                XsdToUe23Sicherheitserklaerung(elseXsd, docModel.Ue23Sicherheitserklaerung);

            // Process information is read for either declaration kind, after the declaration data.
            XsdToVorgangsinformationen(elseXsd, docModel);
        }

        /// <summary>
        ///   Copies SÜ1 data from an instance of IUe1SicherheitserklaerungModel to an instance of ELSE (XSD model)
        /// </summary>
        /// <param name="ue"> Instance of IUe1SicherheitserklaerungModel </param>
        /// <param name="elseXsd"> Instance of ELSE (XSD model) </param>
        private static void Ue1SicherheitserklaerungToXsd(IUe1SicherheitserklaerungModel ue, ELSE elseXsd) {
            // The inspection type is fixed to Ue1 here instead of being derived from a check kind
            // as in the SÜ2/SÜ3 path.
            elseXsd.InspectionType = tInspectionType.Ue1;
            elseXsd.InspectionPerson = DocModelCommonXmlStream.DeclarationPersonKindToInspectionPerson(ue.PersonKind);
            // TechnischeDaten is allocated here so that VorgangsinformationenToXsd, called later
            // by DocModelToElseXsd, has an object to write into.
            elseXsd.TechnischeDaten = new tTechnischeDaten();

            // The partner (mbP) skeleton for SÜ1 has no Arbeitgeber and no foreign residences,
            // unlike the SÜ2/SÜ3 branch, and only the partner's Personalien are filled below.
            elseXsd.mbP = new tmbP();
            elseXsd.mbP.Personalien = new tmbPPersonalien();
            elseXsd.mbP.Personalien.Ident = new tIdent();
            elseXsd.mbP.Personalien.Namen = new tNamen();
            elseXsd.mbP.Personalien.Sonstiges = new tmbPSonstiges();
            elseXsd.mbP.WohnsitzeDeu = new tWohnsitzeDeu();

            // These section containers start empty. The helpers below reach them through elseXsd,
            // so they must exist before those calls.
            elseXsd.WeiterePersonalien = new tWeiterePersonalien();
            elseXsd.InternetPraesenz = new tMADInternetPraesenzSozialeNetze();
            elseXsd.FinanzielleSituation = new tFinanzielleSituation();
            elseXsd.KontakteNachrichtendienste = new tKontakteNachrichtendienste();

            elseXsd.BeziehungStaaten = new tBeziehungStaaten();
            elseXsd.BeziehungVereinigungen = new tAuswahlMitGespraech();
            elseXsd.BeziehungOrganisationen = new tAuswahlMitGespraech();
            elseXsd.Strafverfahren = new tAuswahlMitBemerkung();
            elseXsd.AuslandsVerurteilungen = new tAuswahlMitBemerkung();

            elseXsd.Sonstiges = new tSonstiges();
            elseXsd.ErgAngaben = new tErgAngaben();
            elseXsd.Gespraech = new tGespraech();
            elseXsd.GespraechMbp = new tGespraechMbp();

            PersonalienUe1ModelToPersonalien(ue.Personalien, elseXsd.bP.Personalien);
            WohnsitzeDeutschlandToWohnsitzeDeu(ue.WohnsitzeDeutschland, elseXsd.bP.WohnsitzeDeu);
            WohnsitzeAuslandToWohnsitzeAus(ue.WohnsitzeAusland, elseXsd.bP.WohnsitzeAus);
            // SÜ1 passes false as the last argument of the partner conversion, while SÜ2/SÜ3
            // passes true. The matching reader uses the same flag for each kind.
            PersonalienLebenspartnerModelToPersonalien(ue.LebensPartnerPersonalien, elseXsd.mbP.Personalien, false);
            WeiterePersonalienToXsd(ue.WeiterePersonalien, elseXsd);
            InternetPraesenzToXsd(ue.InternetPraesenz, elseXsd);
            FinanzielleSituationToXsd(ue.FinanzielleSituation, elseXsd);
            KontakteNachrichtendiensteToXsd(ue.KontakteNachrichtendienste, elseXsd);
            BeziehungenInStaatenToXsd(ue.BeziehungenInStaaten, elseXsd);
            BeziehungenKriminelleVereinigungenToXsd(ue.BeziehungenKriminelleVereinigungen, elseXsd);
            BeziehungenVerfassungsfeindlicheOrganisationenToXsd(ue.BeziehungenVerfassungsfeindlicheOrganisationen, elseXsd);
            AnhaengigeVerfahrenToXsd(ue.AnhaengigeVerfahren, elseXsd);
            SonstigesToXsd(ue.Sonstiges, elseXsd);
            ErgaenzendeAngabenToXsd(ue.ErgaenzendeAngaben, elseXsd);
            PersoenlichesGespraechToXsd(ue.PersoenlichesGespraech, elseXsd);
            ErreichbarkeitToXsd(ue.Erreichbarkeiten, elseXsd);
        }

        /// <summary>
        ///   Copies SÜ1 data from an instance of ELSE (XSD model) to an instance of IUe1SicherheitserklaerungModel
        /// </summary>
        /// <param name="elseXsd"> Ue1-XML instance </param>
        /// <param name="ue"> Instance of IUe1SicherheitserklaerungModel </param>
        private static void XsdToUe1Sicherheitserklaerung(ELSE elseXsd, IUe1SicherheitserklaerungModel ue) {
            // This mirrors the writer section by section. Because elseXsd.bP and elseXsd.mbP are
            // dereferenced directly, a file without either of them fails with a
            // NullReferenceException.
            PersonalienToPersonalienUe1Model(elseXsd.bP.Personalien, ue.Personalien);
            WohnsitzeDeuToWohnsitzeDeutschland(elseXsd.bP.WohnsitzeDeu, ue.WohnsitzeDeutschland);
            WohnsitzeAusToWohnsitzeAusland(elseXsd.bP.WohnsitzeAus, ue.WohnsitzeAusland);
            PersonalienToPersonalienLebenspartnerModel(elseXsd.mbP.Personalien, ue.LebensPartnerPersonalien, false);
            XsdToWeiterePersonalien(elseXsd, ue.WeiterePersonalien);
            XsdToInternetPraesenz(elseXsd, ue.InternetPraesenz);
            XsdToFinanzielleSituation(elseXsd, ue.FinanzielleSituation);
            XsdToKontakteNachrichtendienste(elseXsd, ue.KontakteNachrichtendienste);
            XsdToBeziehungenInStaaten(elseXsd, ue.BeziehungenInStaaten);
            XsdToBeziehungenKriminelleVereinigungen(elseXsd, ue.BeziehungenKriminelleVereinigungen);
            XsdToBeziehungenVerfassungsfeindlicheOrganisationen(elseXsd, ue.BeziehungenVerfassungsfeindlicheOrganisationen);
            XsdToAnhaengigeVerfahren(elseXsd, ue.AnhaengigeVerfahren);
            XsdToSonstiges(elseXsd, ue.Sonstiges);
            XsdToErgaenzendeAngaben(elseXsd, ue.ErgaenzendeAngaben);
            XsdToPersoenlichesGespraech(elseXsd, ue.PersoenlichesGespraech);
            XsdToErreichbarkeit(elseXsd, ue.Erreichbarkeiten);
        }

        /// <summary>
        ///   Copies SÜ2/SÜ3 data from an instance of IUe23SicherheitserklaerungModel to an instance of ELSE (XSD model)
        /// </summary>
        /// <param name="ue"> Instance of IUe23SicherheitserklaerungModel </param>
        /// <param name="elseXsd"> Instance of ELSE (XSD model) </param>
        private static void Ue23SicherheitserklaerungToXsd(IUe23SicherheitserklaerungModel ue, ELSE elseXsd) {
            // The inspection type is derived from CheckKind, so each SÜ2 or SÜ3 variant keeps its
            // own inspection type in the file.
            elseXsd.InspectionType = DocModelCommonXmlStream.DeclarationCheckKindToInspectionType(ue.CheckKind);
            elseXsd.InspectionPerson = DocModelCommonXmlStream.DeclarationPersonKindToInspectionPerson(ue.PersonKind);
            elseXsd.TechnischeDaten = new tTechnischeDaten();

            // The partner skeleton here is fuller than in SÜ1: it adds Arbeitgeber and foreign
            // residences, whose type is tmbPWohnsitzeAus rather than the tWohnsitzeAus used for
            // bP.
            elseXsd.mbP = new tmbP();
            elseXsd.mbP.Personalien = new tmbPPersonalien();
            elseXsd.mbP.Personalien.Ident = new tIdent();
            elseXsd.mbP.Personalien.Namen = new tNamen();
            elseXsd.mbP.Personalien.Arbeitgeber = new tArbeitgeber();
            elseXsd.mbP.Personalien.Sonstiges = new tmbPSonstiges();
            elseXsd.mbP.WohnsitzeDeu = new tWohnsitzeDeu();
            elseXsd.mbP.WohnsitzeAus = new tmbPWohnsitzeAus();

            elseXsd.WeiterePersonalien = new tWeiterePersonalien();
            elseXsd.InternetPraesenz = new tMADInternetPraesenzSozialeNetze();
            elseXsd.FinanzielleSituation = new tFinanzielleSituation();
            elseXsd.KontakteNachrichtendienste = new tKontakteNachrichtendienste();

            elseXsd.BeziehungStaaten = new tBeziehungStaaten();
            elseXsd.BeziehungVereinigungen = new tAuswahlMitGespraech();
            elseXsd.BeziehungOrganisationen = new tAuswahlMitGespraech();
            elseXsd.Strafverfahren = new tAuswahlMitBemerkung();
            elseXsd.AuslandsVerurteilungen = new tAuswahlMitBemerkung();

            elseXsd.Sonstiges = new tSonstiges();
            elseXsd.ErgAngaben = new tErgAngaben();
            elseXsd.Gespraech = new tGespraech();
            elseXsd.GespraechMbp = new tGespraechMbp();

            // Ausbildung is always created, but Referenzpersonen only for Ue3, Ue3Erg and Ue3IE.
            // Its presence later gates the reference-person block. Example: with CheckKind Ue2,
            // Referenzpersonen stays null and the block further down is skipped.
            elseXsd.Ausbildung = new tAusbildungen();
            if (ue.CheckKind == DeclarationCheckKind.Ue3 || ue.CheckKind == DeclarationCheckKind.Ue3Erg || ue.CheckKind == DeclarationCheckKind.Ue3IE) {
                elseXsd.Referenzpersonen = new tReferenzpersonen();
            }

            PersonalienUe23ModelToPersonalien(ue.Personalien, elseXsd.bP.Personalien);
            WohnsitzeDeutschlandToWohnsitzeDeu(ue.WohnsitzeDeutschland, elseXsd.bP.WohnsitzeDeu);
            WohnsitzeAuslandToWohnsitzeAus(ue.WohnsitzeAusland, elseXsd.bP.WohnsitzeAus);
            WeiterePersonalienToXsd(ue.WeiterePersonalien, elseXsd);
            // ElternToXsd hands back a new tAngehoeriger through the out parameter. The same local
            // serves father and mother, so each result is assigned right after its call, before
            // the next call overwrites the local.
            tAngehoeriger VaterMutter = null;
            ElternToXsd(ue.AngabenZumVater, out VaterMutter);
            elseXsd.WeiterePersonalien.Vater = VaterMutter;
            ElternToXsd(ue.AngabenZurMutter, out VaterMutter);
            elseXsd.WeiterePersonalien.Mutter = VaterMutter;

            // The partner's residences are written here only for SÜ2/SÜ3. Foreign residences go
            // through WohnsitzeAuslandToeWohnsitzeAus because the target type differs from bP's.
            PersonalienLebenspartnerModelToPersonalien(ue.LebensPartnerPersonalien, elseXsd.mbP.Personalien, true);
            WohnsitzeDeutschlandToWohnsitzeDeu(ue.LebensPartnerWohnsitzeDeutschland, elseXsd.mbP.WohnsitzeDeu);
            WohnsitzeAuslandToeWohnsitzeAus(ue.LebensPartnerWohnsitzeAusland, elseXsd.mbP.WohnsitzeAus);
            InternetPraesenzToXsd(ue.InternetPraesenz, elseXsd);
            FinanzielleSituationToXsd(ue.FinanzielleSituation, elseXsd);
            KontakteNachrichtendiensteToXsd(ue.KontakteNachrichtendienste, elseXsd);
            BeziehungenInStaatenToXsd(ue.BeziehungenInStaaten, elseXsd);
            BeziehungenKriminelleVereinigungenToXsd(ue.BeziehungenKriminelleVereinigungen, elseXsd);
            BeziehungenVerfassungsfeindlicheOrganisationenToXsd(ue.BeziehungenVerfassungsfeindlicheOrganisationen, elseXsd);
            AnhaengigeVerfahrenToXsd(ue.AnhaengigeVerfahren, elseXsd);
            SonstigesToXsd(ue.Sonstiges, elseXsd);
            ErgaenzendeAngabenToXsd(ue.ErgaenzendeAngaben, elseXsd);
            PersoenlichesGespraechToXsd(ue.PersoenlichesGespraech, elseXsd);
            ErreichbarkeitToXsd(ue.Erreichbarkeiten, elseXsd);
            AusbildungenToXsd(ue.Ausbildungen, elseXsd);

            // The null test on the container is the SÜ3 signal here. It is equivalent to the
            // CheckKind test that allocated Referenzpersonen.
            if (elseXsd.Referenzpersonen != null) {
                // The same out-local pattern fills the three reference persons in fixed order:
                // ReferenzPerson1 to Erste, 2 to Zweite, 3 to Dritte.
                tReferenzperson ReferenzPerson = null;
                ReferenzpersonToXsd(ue.ReferenzPerson1, out ReferenzPerson);
                elseXsd.Referenzpersonen.Erste = ReferenzPerson;
                ReferenzpersonToXsd(ue.ReferenzPerson2, out ReferenzPerson);
                elseXsd.Referenzpersonen.Zweite = ReferenzPerson;
                ReferenzpersonToXsd(ue.ReferenzPerson3, out ReferenzPerson);
                elseXsd.Referenzpersonen.Dritte = ReferenzPerson;
            }

            // The MAD supplement is emitted only when the model carries one. Otherwise
            // ErgaenzendeSue keeps whatever value the ELSE instance already had.
            if (ue.ErgaenzendeAngabenMAD != null) {
                elseXsd.ErgaenzendeSue = new tErgaenzendeSue();
                MADErgaenzendeAngabenToXsd(ue.ErgaenzendeAngabenMAD, elseXsd.ErgaenzendeSue);
            }
        }

        /// <summary>
        ///   Copies SÜ2/SÜ3 data from an instance of ELSE (XSD model) to an instance of IUe23SicherheitserklaerungModel
        /// </summary>
        /// <param name="elseXsd"> Ue-23-XML instance </param>
        /// <param name="ue"> Instance of IUe23SicherheitserklaerungModel </param>
        private static void XsdToUe23Sicherheitserklaerung(ELSE elseXsd, IUe23SicherheitserklaerungModel ue) {
            // This mirrors Ue23SicherheitserklaerungToXsd section by section, including the
            // partner conversion with true as its flag.
            PersonalienToPersonalienUe23Model(elseXsd.bP.Personalien, ue.Personalien);
            WohnsitzeDeuToWohnsitzeDeutschland(elseXsd.bP.WohnsitzeDeu, ue.WohnsitzeDeutschland);
            WohnsitzeAusToWohnsitzeAusland(elseXsd.bP.WohnsitzeAus, ue.WohnsitzeAusland);
            XsdToWeiterePersonalien(elseXsd, ue.WeiterePersonalien);
            // Father and mother are read from elseXsd.WeiterePersonalien directly, so a file
            // lacking that element throws a NullReferenceException here.
            XsdToEltern(elseXsd.WeiterePersonalien.Vater, ue.AngabenZumVater);
            XsdToEltern(elseXsd.WeiterePersonalien.Mutter, ue.AngabenZurMutter);

            PersonalienToPersonalienLebenspartnerModel(elseXsd.mbP.Personalien, ue.LebensPartnerPersonalien, true);
            WohnsitzeDeuToWohnsitzeDeutschland(elseXsd.mbP.WohnsitzeDeu, ue.LebensPartnerWohnsitzeDeutschland);
            WohnsitzeAusToWohnsitzeAusland(elseXsd.mbP.WohnsitzeAus, ue.LebensPartnerWohnsitzeAusland);
            XsdToInternetPraesenz(elseXsd, ue.InternetPraesenz);
            XsdToFinanzielleSituation(elseXsd, ue.FinanzielleSituation);
            XsdToKontakteNachrichtendienste(elseXsd, ue.KontakteNachrichtendienste);
            XsdToBeziehungenInStaaten(elseXsd, ue.BeziehungenInStaaten);
            XsdToBeziehungenKriminelleVereinigungen(elseXsd, ue.BeziehungenKriminelleVereinigungen);
            XsdToBeziehungenVerfassungsfeindlicheOrganisationen(elseXsd, ue.BeziehungenVerfassungsfeindlicheOrganisationen);
            XsdToAnhaengigeVerfahren(elseXsd, ue.AnhaengigeVerfahren);
            XsdToSonstiges(elseXsd, ue.Sonstiges);
            XsdToErgaenzendeAngaben(elseXsd, ue.ErgaenzendeAngaben);
            XsdToPersoenlichesGespraech(elseXsd, ue.PersoenlichesGespraech);
            XsdToErreichbarkeit(elseXsd, ue.Erreichbarkeiten);
            XsdToAusbildungen(elseXsd, ue.Ausbildungen);

            // The reader decides by CheckKind rather than by the presence of Referenzpersonen. A
            // file with an SÜ3 check kind but no Referenzpersonen element therefore fails with a
            // NullReferenceException.
            if (ue.CheckKind == DeclarationCheckKind.Ue3 || ue.CheckKind == DeclarationCheckKind.Ue3Erg || ue.CheckKind == DeclarationCheckKind.Ue3IE) {
                XsdToReferenzperson(elseXsd.Referenzpersonen.Erste, ue.ReferenzPerson1);
                XsdToReferenzperson(elseXsd.Referenzpersonen.Zweite, ue.ReferenzPerson2);
                XsdToReferenzperson(elseXsd.Referenzpersonen.Dritte, ue.ReferenzPerson3);
            }

            // Unlike the writer, this call is made without a null check, so when the file has no
            // ErgaenzendeSue the method receives null.
            XsdToMADErgaenzendeAngaben(elseXsd.ErgaenzendeSue, ue.ErgaenzendeAngabenMAD);
        }

        /// <summary>
        ///   Copies data from an instance of IVorgangsinformationenModel to an instance of ELSE (XSD model)
        /// </summary>
        /// <param name="vi"> Instance of IVorgangsinformationenModel </param>
        /// <param name="elseXsd"> Instance of ELSE (XSD model) </param>
        private static void VorgangsinformationenToXsd(IVorgangsinformationenModel vi, ELSE elseXsd) {
            // A null model writes nothing. SpeicherDatumZeit is taken from the local clock at save
            // time, not from the model, so every save refreshes it, and XsdToVorgangsinformationen
            // never reads it back.
            if (vi != null) {
                elseXsd.TechnischeDaten.SpeicherDatumZeit = DateTime.Now;
                elseXsd.TechnischeDaten.Anfrage = vi.Anfrage;
                elseXsd.TechnischeDaten.Durchsicht = vi.Durchsicht;
            }
        }

        /// <summary>
        ///   Copies data from an ELSE XML into the IVorgangsinformationenModel of a document model
        /// </summary>
        /// <param name="elseXsd"> ELSE XML instance to copy from </param>
        /// <param name="docModel"> Instance of IDocumentModel to copy to </param>
        private static void XsdToVorgangsinformationen(ELSE elseXsd, IDocumentModel docModel) {
            // Without TechnischeDaten the model's process information is left as Init produced it.
            // Otherwise Anfrage and Durchsicht are copied, and the ParentModel back-link to the
            // owning document is set.
            if (elseXsd.TechnischeDaten != null) {
                docModel.VorgangsInformationen.Anfrage = elseXsd.TechnischeDaten.Anfrage;
                docModel.VorgangsInformationen.Durchsicht = elseXsd.TechnischeDaten.Durchsicht;
                docModel.VorgangsInformationen.ParentModel = docModel;
            }
        }

        /// <summary>
        ///   Copies data from an instance of IWeiterePersonalienModel to an instance of ELSE (XSD model)
        /// </summary>
        /// <param name="wp"> Instance of IWeiterePersonalienModel </param>
        /// <param name="elseXsd"> Instance of ELSE (XSD model) </param>
        private static void WeiterePersonalienToXsd(IWeiterePersonalienModel wp, ELSE elseXsd) {
            // A null model leaves elseXsd.WeiterePersonalien.WeiterePersonen null. The enclosing
            // WeiterePersonalien must already be allocated by the caller.
            if (wp == null)
                return;

            // The container is created when either the flag or the list is present. Example:
            // Entfaellt true and a null list give a container with PersonEntfaellt true and no
            // person array.
            if ((wp.Entfaellt != null) || (wp.WeiterePersonen != null))
                elseXsd.WeiterePersonalien.WeiterePersonen = new tWeiterePersonen();

            // Entfaellt is nullable, so it is cast to bool only after the null check.
            if (wp.Entfaellt != null)
                elseXsd.WeiterePersonalien.WeiterePersonen.PersonEntfaellt = (bool)wp.Entfaellt;

            if (wp.WeiterePersonen != null) {
                // The array is sized exactly to the list and filled by the same index, so order is
                // preserved. An empty list yields a zero-length array rather than null.
                elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen = new tWeiterePerson[wp.WeiterePersonen.Count];

                for (int i = 0; i < wp.WeiterePersonen.Count; i++) {
                    IWeiterePersonModel item = wp.WeiterePersonen[i];
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i] = new tWeiterePerson();
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Unbekannt = item.Unbekannt;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].IstGeschwister = item.IstGeschwister;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Beziehung = item.Beziehung;
                    // Code-list values go through MDValueToString and dates through
                    // TypeDateOrEmptyToString, turning them into the string forms the XSD expects.
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geburtsbundesland = DocModelCommonXmlStream.MDValueToString(item.Geburtsbundesland);
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geburtsdatum = DocModelCommonXmlStream.TypeDateOrEmptyToString(item.GeburtsDatum);
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geburtskreis = item.Geburtskreis;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geburtsort = item.Geburtsort;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geburtsstaat = DocModelCommonXmlStream.MDValueToString(item.Geburtsstaat);
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].GeburtsstaatText = item.GeburtsstaatText;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Name = item.Name;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Rufname = item.Rufname;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].WeitereVornamenKeine = item.KeineWeiterenVornamen;
                    // CityNotFromListConfirmed and, further down, NoSexSelectedConfirmed are
                    // dereferenced without a check, so every person item must carry both objects.
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].OrtAbweichendBestaetigt = item.CityNotFromListConfirmed.Confirmed;
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].NamenFrueherKeine = item.KeineFruehereNamen;

                    // A null list leaves NamenFrueher null, and an empty one gives a zero-length
                    // array. Namensart is written as the PZD id attached to the NameKind value,
                    // not as the enum name.
                    if (item.FruehereNamen != null) {
                        elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].NamenFrueher = new tNameFrueher[item.FruehereNamen.Count];

                        for (int j = 0; j < item.FruehereNamen.Count; j++) {
                            FruehererNameItem item2 = item.FruehereNamen[j];
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].NamenFrueher[j] = new tNameFrueher();
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].NamenFrueher[j].NameFrueher = item2.Name;
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].NamenFrueher[j].Namensart = PZDIdAttribute.GetPZDId<NameKind>(item2.Namensart);
                        }
                    }

                    // Further first names follow the same rule: null stays null, and otherwise the
                    // array mirrors the list in order.
                    if (item.WeitereVornamen != null) {
                        elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Vornamen = new tVorname[item.WeitereVornamen.Count];

                        for (int j = 0; j < item.WeitereVornamen.Count; j++) {
                            VornameItem item2 = item.WeitereVornamen[j];
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Vornamen[j] = new tVorname();
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Vornamen[j].Vorname = item2.Vorname;
                        }
                    }

                    // Each nationality carries its code, free text, status as a PZD id, remark,
                    // and the flag marking the remark for follow-up work.
                    if (item.Staatsangehoerigkeiten != null) {
                        elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng = new tStaatsAng[item.Staatsangehoerigkeiten.Count];

                        for (int j = 0; j < item.Staatsangehoerigkeiten.Count; j++) {
                            NationalityItem item2 = item.Staatsangehoerigkeiten[j];
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j] = new tStaatsAng();
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j].StaatsAng = DocModelCommonXmlStream.MDValueToString(item2.Nationality);
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j].StaatsAngText = item2.NationalityText;
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j].StaatStatus = PZDIdAttribute.GetPZDId<NationalityStatus>(item2.Status);
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j].StaatsAngBemerkung = item2.Bemerkung;
                            elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].StaatsAng[j].NachbearbeitungErforderlich = item2.BemerkungNachbearbeitungErforderlich;
                        }
                    }

                    // Sex is converted to the XSD Geschlecht type, and the separate confirmation
                    // records that no sex was deliberately selected.
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].Geschlecht = DocModelCommonXmlStream.SexToGeschlecht(item.Geschlecht);
                    elseXsd.WeiterePersonalien.WeiterePersonen.WeiterePersonen[i].KeineGeschlechtsangabeBestaetigt = item.NoSexSelectedConfirmed.Confirmed;
                }
            }
        }

        #endregion
    }
}
