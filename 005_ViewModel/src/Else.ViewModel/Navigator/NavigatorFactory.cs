/*
 * Builds the navigation trees for a document model. CreateNavigatorItems reads the session user
 * role and checks which parts of the model are present. It then hands off to one builder: the Ue1
 * declaration, the Ue23 declaration, the order data, or one of the two Anschreiben letters. Each
 * builder fills a new ObservableTreeBuilder with NavigatorItem objects, nests children with
 * matched GoDown/GoUp pairs, and returns its Items. Every item carries a display number, a
 * resource text, a selector into the model and a comma-separated path of group names.
 * CollectNavigatorNumbers later gathers the numbers of enabled items with a given usage value into
 * a list the caller passes in, such as the two static lists this class exposes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Else.Base.Model;

using Else.Model.Interfaces;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Interfaces;

namespace Else.ViewModel.Navigator
{
    /// <summary>
    /// Factory für Navigationselemente
    /// </summary>
    public static class NavigatorFactory
    {
        /// <summary>
        /// One static list for the whole process, returned by ReferableNavigatorNumbers. The
        /// property hands out this same instance, so anything cleared or refilled through it is
        /// seen by every other reader, for example when it is passed as the numbers argument of
        /// CollectNavigatorNumbers. No method of this class writes to it directly.
        /// </summary>
        private static List<string> referableNavigatorNumbers = new List<string>();
        /// <summary>
        /// Counterpart returned by ReferableMADNavigatorNumbers, under the same sharing rule. There
        /// is one static instance, exposed by reference, and it is filled only by code that
        /// receives it, such as CollectNavigatorNumbers.
        /// </summary>
        private static List<string> referableMADNavigatorNumbers = new List<string>();

        /// <summary>
        /// Assigned through initializers to the finance children of both declaration trees, the
        /// internet-presence children of the Ue23 tree and the pending-proceedings children of the
        /// Ue1 tree. Changing this one constant changes all of them at once. Items that do not
        /// reference it keep whatever Visibility NavigatorItem gives them.
        /// </summary>
        private const Visibility subItemVisibility = Visibility.Visible; 

        /// <summary>
        /// Erzeugen der Navigationselemente auf Basis des übergebenen Dokumentenmodells
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateNavigatorItems(IDocumentModel docModel)
        {
            // A null model is rejected before the session role is read. Missing input therefore
            // never turns into an empty tree: the caller gets an ArgumentNullException naming
            // docModel.
            if( docModel == null )
            {
                throw new ArgumentNullException("docModel");
            }

            // The session-wide user role is read at call time, so the same model can yield
            // different trees under different roles. The SiBe role can only get the order tree or
            // an Anschreiben tree. The Ue1 and Ue23 declaration trees further down are reached
            // only by other roles.
            if( Else.Model.SessionData.SessionData.UserRole == UserRole.SiBe )
            {
                // The letters are checked in a fixed order. A model with both AnschreibenC1 and
                // AnschreibenC4 set yields the C1 tree. VorgangsInformationen is consulted only
                // when neither letter exists.
                if( docModel.AnschreibenC1 != null )
                {
                    return CreateAnschreibenC1NavigatorItems();
                }
                else if( docModel.AnschreibenC4 != null )
                {
                    return CreateAnschreibenC4NavigatorItems();
                }
                else if( docModel.VorgangsInformationen != null )
                {
                    // The inspection person and type are read from VorgangsInformationen and
                    // passed on, but CreateAuftragsNavigatorItems reads neither of them. Only
                    // docModel.Auftragsdaten changes the shape of the order tree: a null value
                    // collapses its third entry.
                    DeclarationPersonKind inspectionPerson
                        = docModel.VorgangsInformationen.InspectionPerson;

                    DeclarationCheckKind checkKind
                        = docModel.VorgangsInformationen.InspectionType;

                    return CreateAuftragsNavigatorItems(inspectionPerson, checkKind, docModel.Auftragsdaten);
                }

                // A SiBe session whose model has no letter and no VorgangsInformationen gets an
                // empty array rather than null. Callers can enumerate the result without a null
                // check.
                return new INavigatorItem[0];
            }

            // Every other role needs VorgangsInformationen to choose a declaration tree. Without
            // it the method falls through to the empty result at the end.
            if( docModel.VorgangsInformationen != null )
            {
                DeclarationPersonKind inspectionPerson
                    = docModel.VorgangsInformationen.InspectionPerson;

                DeclarationCheckKind checkKind
                    = docModel.VorgangsInformationen.InspectionType;

                // The Ue1 tree needs both the Ue1 declaration object and the Ue1 check kind.
                // Example: a model holding an Ue1 declaration but carrying Ue2 skips this branch;
                // if Ue23Sicherheitserklaerung is also null, it ends with an empty array.
                if( docModel.Ue1Sicherheitserklaerung != null &&
                    checkKind == DeclarationCheckKind.Ue1 )
                {
                    return CreateUe1NavigatorItems(inspectionPerson, checkKind);
                }
                // Ue23 is tested only after the Ue1 branch. When both declaration objects exist
                // and checkKind is Ue1, the Ue1 tree is returned and this test never runs.
                if( docModel.Ue23Sicherheitserklaerung != null )
                {
                    // Only these six kinds select the Ue23 tree. Any other kind falls through to
                    // the empty array, even with the Ue23 object present. Both personKind and
                    // checkKind are forwarded, because CreateUe23NavigatorItems uses them to
                    // enable the reference persons and to decide on block 17.
                    if( checkKind == DeclarationCheckKind.Ue2 ||
                        checkKind == DeclarationCheckKind.Ue2Sabotage ||
                        checkKind == DeclarationCheckKind.Ue2Erg ||
                        checkKind == DeclarationCheckKind.Ue3IE ||
                        checkKind == DeclarationCheckKind.Ue3Erg ||
                        checkKind == DeclarationCheckKind.Ue3 )
                    {
                        return CreateUe23NavigatorItems(inspectionPerson, checkKind);
                    }
                }
            }

            // Reached by every non-SiBe case that matched no tree. A new empty array is returned
            // on each call.
            return new INavigatorItem[0];
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für die Ü1-Sicherheitserklärung
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateUe1NavigatorItems( DeclarationPersonKind personKind, DeclarationCheckKind checkKind )
        {
            // One context is shared by every item of this tree. It selects the Ue1 declaration
            // from the document model and names its interface type. The per-item selectors below
            // all begin at dm.Ue1Sicherheitserklaerung, so they stay consistent with this root.
            NavigatorContext context = new NavigatorContext(
                dm => dm.Ue1Sicherheitserklaerung,
                typeof(IUe1Sicherheitserklaerung),
                null);

            // Each call creates a new builder and new NavigatorItem objects, so trees returned by
            // separate calls share no items. personKind and checkKind are not read in this method,
            // so every Ue1 declaration gets the same structure.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            // Heading 1 has no selector, no group path and the Dummy key. It only groups the
            // person's sections; the data entries are its children.
            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.Angaben_bP,
                    "1",
                    Resources.const_Navigator_AngabenBP,
                    context,
                    null,
                    null,
                    PropertyGroupKey.Dummy));

            // GoDown places the following Adds under the item just added, and the numbers mirror
            // this: the children of heading 1 are 1.1, 1.2 and 1.3. Each GoDown must be matched by
            // a GoUp before the parent's next sibling is added. Otherwise later items end up one
            // level too deep and their numbers no longer match their position.
            rootSiebo.GoDown();
            {
                // Personalien has its own selector and group but no key. Its four children reuse
                // the same selector and extend the group path, so each child's path starts with
                // grpPersonalien.
                rootSiebo.Add(new NavigatorItem( // Personalien_bP
                    NavigatorItemId.Personalien_bP,
                    "1.1",
                    Resources.const_Navigator_PersonalienBP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.Personalien,
                    "grpPersonalien",
                    null));

                // Opens the 1.1 level for the four slices of the person data.
                rootSiebo.GoDown();
                {
                    // These four entries target the same Personalien object and differ only in the
                    // second group name and the PropertyGroupKey. For example,
                    // "grpPersonalien,grpPersonName" with PersonNames picks the name slice. All
                    // four are NichtVerwendet, so CollectNavigatorNumbers lists them only when
                    // asked for exactly that value.
                    rootSiebo.Add(new NavigatorItem( // Namen_bP
                        NavigatorItemId.Namen_bP,
                        "1.1.1",
                        Resources.const_Navigator_NamenBP,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonName",
                        PropertyGroupKey.PersonNames)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // GebIdent_bP
                        NavigatorItemId.GebIdent_bP,
                        "1.1.2",
                        Resources.const_Navigator_GeburtsdatenBP,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonGeburtsdaten",
                        PropertyGroupKey.PersonId)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Sonstiges_bP
                        NavigatorItemId.Sonstiges_bP,
                        "1.1.3",
                        Resources.const_Navigator_SonstigesBP,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonSonstiges",
                        PropertyGroupKey.PersonMisc)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Beruf_bP
                        NavigatorItemId.Beruf_bP,
                        "1.1.4",
                        Resources.const_Navigator_BerufBP,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonBeruf",
                        PropertyGroupKey.PersonJobs)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                }
                // Closes the 1.1 level so that WohnsitzeD_bP becomes 1.2, a sibling of Personalien
                // rather than a fifth child of it.
                rootSiebo.GoUp();

                // The two residence entries have their own selectors, single-name group paths and
                // no key. They address whole objects of the declaration rather than slices of
                // Personalien.
                rootSiebo.Add(new NavigatorItem( // WohnsitzeD_bP
                    NavigatorItemId.WohnsitzeD_bP,
                    "1.2",
                    Resources.const_Navigator_WohnsitzeDeuBP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.WohnsitzeDeutschland,
                    "grpWohnsitzeDeutschland",
                    null));

                rootSiebo.Add(new NavigatorItem( // WohnsitzeAus_bP
                    NavigatorItemId.WohnsitzeAus_bP,
                    "1.3",
                    Resources.const_Navigator_WohnsitzeAusBP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.WohnsitzeAusland,
                    "grpWohnsitzeAusland",
                    null));
            }
            // Closes level 1, so the next Add lands at the top level again; its number, 2, shows
            // this.
            rootSiebo.GoUp();




            // In this tree the partner section is one top-level item that has data and children at
            // once, and CanBeSelected is set on it explicitly. In the Ue23 tree section 2 is a
            // pure heading and Personalien_mbP sits one level lower.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Personalien_mbP,
                "2",
                Resources.const_Navigator_AngabenMbP,
                context,
                dm => dm.Ue1Sicherheitserklaerung.LebensPartnerPersonalien,
                "grpLebensPartnerPersonalien",
                null) { CanBeSelected = true });

            // Opens the partner level; the children are numbered 2.1 to 2.3 because the parent is
            // at the top level.
            rootSiebo.GoDown();
            {
                // The partner children mirror 1.1.1 to 1.1.3 with the same keys and
                // NichtVerwendet. There is no job entry here, unlike the Ue23 partner section.
                rootSiebo.Add(new NavigatorItem( // Namen_mbP
                    NavigatorItemId.Namen_mbP,
                    "2.1",
                    Resources.const_Navigator_NamenMbP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.LebensPartnerPersonalien,
                    "grpLebensPartnerPersonalien,grpPersonName",
                    PropertyGroupKey.PersonNames)
                { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                rootSiebo.Add(new NavigatorItem( // GebIdent_mbP
                    NavigatorItemId.GebIdent_mbP,
                    "2.2",
                    Resources.const_Navigator_GeburtsdatenMbP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.LebensPartnerPersonalien,
                    "grpLebensPartnerPersonalien,grpPersonGeburtsdaten",
                    PropertyGroupKey.PersonId)
                { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                rootSiebo.Add(new NavigatorItem( // Sonstiges_mbP
                    NavigatorItemId.Sonstiges_mbP,
                    "2.3",
                    Resources.const_Navigator_SonstigesMbP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.LebensPartnerPersonalien,
                    "grpLebensPartnerPersonalien,grpPersonSonstiges",
                    PropertyGroupKey.PersonMisc)
                { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
            }
            // Closes the partner level before the further-persons leaf is added as top-level 3.
            rootSiebo.GoUp();

            // Further persons form a single leaf with a selector and a group but no key and no
            // children.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.WeiterePersonen,
                "3",
                Resources.const_Navigator_AngabenWeiterePersonen,
                context,
                dm => dm.Ue1Sicherheitserklaerung.WeiterePersonalien,
                "grpWeiterePersonalien",
                null));



            // The internet-presence parent and both of its children use the same selector, and the
            // children split that object by key. In this tree the two children set no Visibility,
            // while the finance and pending-proceedings children do.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.InternetPraesenz,
                "4",
                Resources.const_Navigator_MADInternet,
                context,
                dm => dm.Ue1Sicherheitserklaerung.InternetPraesenz,
                "grpInternetPraesenz",
                null));

            rootSiebo.GoDown();
            {
                // The group path keeps the parent's group first and then the child's group; the
                // key MADInternetPraesensSites picks the slice this entry shows.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.InternetPraesenzSites,
                    "4.1",
                    Resources.const_Navigator_MADInternetPraesenzen,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.InternetPraesenz,
                    "grpInternetPraesenz,grpInternetpaesenzenSozialeNetzwerke",
                    PropertyGroupKey.MADInternetPraesensSites));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.InternetPraesenzSocials,
                    "4.2",
                    Resources.const_Navigator_MADInternetNetzwerke,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.InternetPraesenz,
                    "grpInternetPraesenz,grpSozialeNetzwerke",
                    PropertyGroupKey.MADInternetPraesensSocials));
            }
            rootSiebo.GoUp();

            // Finance parent with two keyed children that share its selector. Both children take
            // their Visibility from subItemVisibility.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.FinanzSituation,
                "5",
                Resources.const_Navigator_Finanzen,
                context,
                dm => dm.Ue1Sicherheitserklaerung.FinanzielleSituation,
                "grpFinanzielleSituation",
                null));

            // Opens the finance level for 5.1 and 5.2, each distinguished only by its second group
            // name and key.
            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.FinanzSituationObligations,
                    "5.1",
                    Resources.const_Navigator_FinanzenVerpflichtungen,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.FinanzielleSituation,
                    "grpFinanzielleSituation,grpFinanzielleVerpflichtungen",
                    PropertyGroupKey.FinanceObligations) { Visibility = subItemVisibility });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.FinanzSituationExecutions,
                    "5.2",
                    Resources.const_Navigator_FinanzenZwangsvollstreckungen,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.FinanzielleSituation,
                    "grpFinanzielleSituation,grpZwangsvollstreckungen",
                    PropertyGroupKey.FinanceExecutions) { Visibility = subItemVisibility });
            }
            rootSiebo.GoUp();

            // Leaf with its own selector and a one-name group path; the next item starts section
            // 7.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.KontakteNachrichtendienste,
                "6",
                Resources.const_Navigator_KontakteNachrichtendienste,
                context,
                dm => dm.Ue1Sicherheitserklaerung.KontakteNachrichtendienste,
                "grpKontakteNachrichtendienste",
                null));

            // Section 7 mixes two ways of addressing data. 7.1 and 7.2 select the WohnsitzeBP and
            // WohnsitzeMbP members of BeziehungenInStaaten and use no key. 7.3 to 7.5 select
            // BeziehungenInStaaten itself and rely on keys.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenInP13Stataten,
                "7",
                Resources.const_Navigator_BeziehungenSMBS,
                context,
                dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten,
                "grpBeziehungenInStaaten",
                null));

            rootSiebo.GoDown();
            {
                // This selector reaches one level deeper than the parent's, so it must stay in
                // line with the member names of the BeziehungenInStaaten object.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13WohnsitzeBP,
                    "7.1",
                    Resources.const_Navigator_BeziehungenSMBSWohnsitzeBP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP,
                    "grpBeziehungenInStaaten,grpBPWohnsitze",
                    null));


                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13WohnsitzeMbP,
                    "7.2",
                    Resources.const_Navigator_BeziehungenSMBSWohnsitzeMbP,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeMbP,
                    "grpBeziehungenInStaaten,grpMbPWohnsitze",
                    null));

                // From here to 7.5 the parent's own selector is reused, and only the key tells the
                // three entries apart.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13Reisen,
                    "7.3",
                    Resources.const_Navigator_BeziehungenSMBSReisen,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpReisen",
                    PropertyGroupKey.StateRelationsTravel));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13Angehoerige,
                    "7.4",
                    Resources.const_Navigator_BeziehungenSMBSAngehoerige,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpNaheAngehoerige",
                    PropertyGroupKey.StateRelationsRelatives));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13SonstigeBeziehungen,
                    "7.5",
                    Resources.const_Navigator_BeziehungenSMBSSonstige,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpSonstigeBeziehungen",
                    PropertyGroupKey.StateRelationsMisc));
            }
            rootSiebo.GoUp();

            // Two plain leaves follow, each with one selector and a one-name group path.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenKriminelleVereinigungen,
                "8",
                Resources.const_Navigator_BeziehungenVereinigungen,
                context,
                dm => dm.Ue1Sicherheitserklaerung.BeziehungenKriminelleVereinigungen,
                "grpBeziehungenKriminelleVereinigungen",
                null));

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen,
                "9",
                Resources.const_Navigator_BeziehungenOrganisationen,
                context,
                dm => dm.Ue1Sicherheitserklaerung.BeziehungenVerfassungsfeindlicheOrganisationen,
                "grpBeziehungenVerfassungsfeindlicheOrganisationen",
                null));

            // Pending proceedings: both children keep the parent's selector and use
            // subItemVisibility. In the Ue23 tree the same children set no Visibility.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.AnhaengigeVerfahren,
                "10",
                Resources.const_Navigator_AnhaengigeVerfahren,
                context,
                dm => dm.Ue1Sicherheitserklaerung.AnhaengigeVerfahren,
                "grpAnhaengigeVerfahren",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.AnhaengigeVerfahrenProceedings,
                    "10.1",
                    Resources.const_Navigator_AnhaengigeVerfahrenVerfahren,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.AnhaengigeVerfahren,
                    "grpAnhaengigeVerfahren,grpAnhaengigeVerfahren",
                    PropertyGroupKey.PendingProceedingsProceedings) { Visibility = subItemVisibility });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.AnhaengigeVerfahrenForeignConvictions,
                    "10.2",
                    Resources.const_Navigator_AnhaengigeVerfahrenVerurteilungen,
                    context,
                    dm => dm.Ue1Sicherheitserklaerung.AnhaengigeVerfahren,
                    "grpAnhaengigeVerfahren,grpAuslandsVerurteilungen",
                    PropertyGroupKey.PendingProceedingsForeignConvictions) { Visibility = subItemVisibility });
            }
            rootSiebo.GoUp();

            // The Sonstiges children differ from their parent only in the suffix of the group path
            // and in the key: MiscOthers or MiscFormers.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Sonstiges,
                "11",
                Resources.const_Navigator_Sonstiges,
                context,
                dm => dm.Ue1Sicherheitserklaerung.Sonstiges,
                "grpSonstiges",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                NavigatorItemId.SonstigesOthers,
                "11.1",
                Resources.const_Navigator_SonstigesUmstaende,
                context,
                dm => dm.Ue1Sicherheitserklaerung.Sonstiges,
                "grpSonstiges,grpSonstigesWeitereUmstaende",
                PropertyGroupKey.MiscOthers));

                rootSiebo.Add(
                new NavigatorItem(
                NavigatorItemId.SonstigesFormers,
                "11.2",
                Resources.const_Navigator_SonstigesFruehere,
                context,
                dm => dm.Ue1Sicherheitserklaerung.Sonstiges,
                "grpSonstiges,grpFruehereUeberpruefung",
                PropertyGroupKey.MiscFormers));
            }
            rootSiebo.GoUp();

            // ErgAngaben is itself NichtVerwendet, so it is never among the numbers collected for
            // any other usage value.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.ErgAngaben,
                "12",
                Resources.const_Navigator_ErgaenzendeAngaben,
                context,
                dm => dm.Ue1Sicherheitserklaerung.ErgaenzendeAngaben,
                "grpErgaenzendeAngaben",
                null) { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet });



            // Leaf for the personal talk; no children, so no GoDown follows.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.GewPersGespraech,
                "13",
                Resources.const_Navigator_PersoenlichesGespraech,
                context,
                dm => dm.Ue1Sicherheitserklaerung.PersoenlichesGespraech,
                "grpPersoenlichesGespraech",
                null));

            // Erreichbarkeiten: 
            {
                // Unlike heading 1, heading 14 carries a group name while still having no selector
                // and the Dummy key. Its two children reach the contact objects through
                // Erreichbarkeiten.KontaktBp and Erreichbarkeiten.KontaktMbp, and both prefix
                // their group paths with grpErreichbarkeiten.
                rootSiebo.Add(
                    new NavigatorItem(
                        NavigatorItemId.Erreichbarkeiten,
                        "14",
                        Resources.const_Navigator_Erreichbarkeiten,
                        context,
                        null,
                        "grpErreichbarkeiten",
                        PropertyGroupKey.Dummy));
                // Opens the 14 level; the matching GoUp below returns the builder to the top level
                // before Items is read.
                rootSiebo.GoDown();
                {
                    // Erreichbarkeiten BP
                    rootSiebo.Add(
                      new NavigatorItem(
                        NavigatorItemId.ErreichbarkeitenBp,
                        "14.1",
                        Resources.const_Navigator_ErreichbarkeitenBp,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Erreichbarkeiten.KontaktBp,
                        "grpErreichbarkeiten,grpErreichbarkeitenBp",
                        null));

                    // Erreichbarkeiten MbP
                    rootSiebo.Add(
                      new NavigatorItem(
                        NavigatorItemId.ErreichbarkeitenMbp,
                        "14.2",
                        Resources.const_Navigator_ErreichbarkeitenMbp,
                        context,
                        dm => dm.Ue1Sicherheitserklaerung.Erreichbarkeiten.KontaktMbp,
                        "grpErreichbarkeiten,grpErreichbarkeitenMbp",
                        null));
                }
                rootSiebo.GoUp();
            }




            // Every GoDown in this method is matched by a GoUp, so the builder is back at the top
            // level here. The returned sequence is the Items of this fresh builder.
            return rootSiebo.Items;
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für die Ü2/Ü3-Sicherheitserklärung
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateUe23NavigatorItems( DeclarationPersonKind personKind, DeclarationCheckKind checkKind )
        {
            // hasReferences is true only for an MADEmployee with Ue2Erg or Ue3Erg, and it gates
            // block 17 at the end. Example: an MADEmployee with Ue3 gives false and the tree ends
            // at 16; the same person with Ue3Erg gives true and adds 17 with E1 to E7 under it.
            bool hasReferences = personKind == DeclarationPersonKind.MADEmployee &&
                                 (checkKind == DeclarationCheckKind.Ue2Erg || checkKind == DeclarationCheckKind.Ue3Erg);

            // A single context serves the whole Ue23 tree. It selects dm.Ue23Sicherheitserklaerung
            // and names its interface type, and every selector below begins at that same property.
            NavigatorContext context1
                = new NavigatorContext(dm => dm.Ue23Sicherheitserklaerung,
                    typeof( IUe23Sicherheitserklaerung ),
                    null);

            // A new builder per call, as in the Ue1 tree, so no items are shared between trees.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            rootSiebo.Add(
                   new NavigatorItem(
                        NavigatorItemId.Angaben_bP,
                        "1",
                        Resources.const_Navigator_AngabenBP,
                        context1,
                        null,
                        null,
                        PropertyGroupKey.Dummy));

            rootSiebo.GoDown();
            {
                // Section 1 has the same shape as in the Ue1 tree, including the job entry at
                // 1.1.4; only the selectors point into the Ue23 declaration.
                rootSiebo.Add(
                    new NavigatorItem(
                        NavigatorItemId.Personalien_bP,
                        "1.1",
                        Resources.const_Navigator_PersonalienBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.Personalien,
                        "grpPersonalien",
                        null));
                rootSiebo.GoDown();
                {
                    rootSiebo.Add(new NavigatorItem( // Namen_bP
                        NavigatorItemId.Namen_bP,
                        "1.1.1",
                        Resources.const_Navigator_NamenBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonName",
                        PropertyGroupKey.PersonNames)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // GebIdent_bP
                        NavigatorItemId.GebIdent_bP,
                        "1.1.2",
                        Resources.const_Navigator_GeburtsdatenBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonGeburtsdaten",
                        PropertyGroupKey.PersonId)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Sonstiges_bP
                        NavigatorItemId.Sonstiges_bP,
                        "1.1.3",
                        Resources.const_Navigator_SonstigesBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonSonstiges",
                        PropertyGroupKey.PersonMisc)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Beruf_bP
                        NavigatorItemId.Beruf_bP,
                        "1.1.4",
                        Resources.const_Navigator_BerufBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.Personalien,
                        "grpPersonalien,grpPersonBeruf",
                        PropertyGroupKey.PersonJobs)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                }
                // Closes 1.1 so that the residence entries become 1.2 and 1.3.
                rootSiebo.GoUp();

                rootSiebo.Add(new NavigatorItem( // WohnsitzeD_bP
                    NavigatorItemId.WohnsitzeD_bP,
                    "1.2",
                    Resources.const_Navigator_WohnsitzeDeuBP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.WohnsitzeDeutschland,
                    "grpWohnsitzeDeutschland",
                    null));

                rootSiebo.Add(new NavigatorItem( // WohnsitzeAus_bP
                    NavigatorItemId.WohnsitzeAus_bP,
                    "1.3",
                    Resources.const_Navigator_WohnsitzeAusBP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.WohnsitzeAusland,
                    "grpWohnsitzeAusland",
                    null));

            }
            rootSiebo.GoUp();

            // Here section 2 is a pure heading with no selector, no group and the Dummy key. The
            // partner's Personalien move down to 2.1, and the partner's own residences follow at
            // 2.2 and 2.3; the Ue1 tree has neither.
            rootSiebo.Add(
                    new NavigatorItem(
                        NavigatorItemId.Angaben_mbP,
                        "2",
                        Resources.const_Navigator_AngabenMbP,
                        context1,
                        null,
                        null,
                        PropertyGroupKey.Dummy));


            rootSiebo.GoDown();
            {
                // CanBeSelected is set on Personalien_mbP, which has both a selector and four
                // children.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.Personalien_mbP,
                    "2.1",
                    Resources.const_Navigator_PersonalienMbP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                    "grpLebensPartnerPersonalien",
                    null) { CanBeSelected = true });
                rootSiebo.GoDown();
                {
                    rootSiebo.Add(new NavigatorItem( // Namen_mbP
                        NavigatorItemId.Namen_mbP,
                        "2.1.1",
                        Resources.const_Navigator_NamenMbP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                        "grpLebensPartnerPersonalien,grpPersonName",
                        PropertyGroupKey.PersonNames)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // GebIdent_mbP
                        NavigatorItemId.GebIdent_mbP,
                        "2.1.2",
                        Resources.const_Navigator_GeburtsdatenMbP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                        "grpLebensPartnerPersonalien,grpPersonGeburtsdaten",
                        PropertyGroupKey.PersonId)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Sonstiges_mbP
                        NavigatorItemId.Sonstiges_mbP,
                        "2.1.3",
                        Resources.const_Navigator_SonstigesMbP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                        "grpLebensPartnerPersonalien,grpPersonSonstiges",
                        PropertyGroupKey.PersonMisc)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    // Unlike the Ue1 partner section, this one includes a job entry at 2.1.4 with
                    // the PersonJobs key.
                    rootSiebo.Add(new NavigatorItem( // Beruf_mbP
                        NavigatorItemId.Beruf_mbP,
                        "2.1.4",
                        Resources.const_Navigator_BerufMbP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.LebensPartnerPersonalien,
                        "grpLebensPartnerPersonalien,grpPersonBeruf",
                        PropertyGroupKey.PersonJobs)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                }
                rootSiebo.GoUp();

                // The partner residences use their own LebensPartner selectors and group names,
                // not the person's residence objects.
                rootSiebo.Add(new NavigatorItem( // WohnsitzeD_mbP
                    NavigatorItemId.WohnsitzeD_mbP,
                    "2.2",
                    Resources.const_Navigator_WohnsitzeDeuMbP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeDeutschland,
                    "grpLebensPartnerWohnsitzeDeutschland",
                    null));

                rootSiebo.Add(new NavigatorItem( // WohnsitzeAus_mbP
                    NavigatorItemId.WohnsitzeAus_mbP,
                    "2.3",
                    Resources.const_Navigator_WohnsitzeAusMbP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.LebensPartnerWohnsitzeAusland,
                    "grpLebensPartnerWohnsitzeAusland",
                    null));
            }
            // Second of the two GoUps that balance the GoDowns opened at section 2 and at 2.1.
            rootSiebo.GoUp();

            // Section 3 is another pure heading. Its children are the further-persons leaf at 3.1
            // and the father and mother entries at 3.2 and 3.3.
            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.AngabenWeiterePersonen,
                    "3",
                    Resources.const_Navigator_WeiterePersonalien,
                    context1,
                    null,
                    null,
                    PropertyGroupKey.Dummy));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.WeiterePersonen,
                    "3.1",
                    Resources.const_Navigator_AngabenWeiterePersonen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.WeiterePersonalien,
                    "grpWeiterePersonalien",
                    null));

                // The father and mother entries share the Eltern resource texts and differ only in
                // ids, selector and group prefix. Each has a fourth child keyed PersonAddress for
                // the residence, which no person or partner entry has.
                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.AngabenVater,
                    "3.2",
                    Resources.const_Navigator_AngabenVater,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.AngabenZumVater,
                    "grpAngabenZumVater",
                    null) { CanBeSelected = true });

                rootSiebo.GoDown();
                {
                    rootSiebo.Add(new NavigatorItem( // Namen_Vater
                        NavigatorItemId.Namen_Vater,
                        "3.2.1",
                        Resources.const_Navigator_NamenEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZumVater,
                        "grpAngabenZumVater,grpPersonName",
                        PropertyGroupKey.PersonNames)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // GebIdent_Vater
                        NavigatorItemId.GebIdent_Vater,
                        "3.2.2",
                        Resources.const_Navigator_GeburtsdatenEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZumVater,
                        "grpAngabenZumVater,grpPersonGeburtsdaten",
                        PropertyGroupKey.PersonId)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Sonstiges_Vater
                        NavigatorItemId.Sonstiges_Vater,
                        "3.2.3",
                        Resources.const_Navigator_SonstigesEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZumVater,
                        "grpAngabenZumVater,grpPersonSonstiges",
                        PropertyGroupKey.PersonMisc)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Wohnsitze_Vater
                        NavigatorItemId.Wohnsitze_Vater,
                        "3.2.4",
                        Resources.const_Navigator_WohnsitzEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZumVater,
                        "grpAngabenZumVater,grpPersonWohnsitz",
                        PropertyGroupKey.PersonAddress)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                }
                // Closes the father's children so that the mother entry becomes 3.3.
                rootSiebo.GoUp();

                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.AngabenMutter,
                    "3.3",
                    Resources.const_Navigator_AngabenMutter,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.AngabenZurMutter,
                    "grpAngabenZurMutter",
                    null) { CanBeSelected = true });
                rootSiebo.GoDown();
                {
                    rootSiebo.Add(new NavigatorItem( // Namen_Mutter
                        NavigatorItemId.Namen_Mutter,
                        "3.3.1",
                        Resources.const_Navigator_NamenEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZurMutter,
                        "grpAngabenZurMutter,grpPersonName",
                        PropertyGroupKey.PersonNames)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // GebIdent_Mutter
                        NavigatorItemId.GebIdent_Mutter,
                        "3.3.2",
                        Resources.const_Navigator_GeburtsdatenEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZurMutter,
                        "grpAngabenZurMutter,grpPersonGeburtsdaten",
                        PropertyGroupKey.PersonId)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Sonstiges_Mutter
                        NavigatorItemId.Sonstiges_Mutter,
                        "3.3.3",
                        Resources.const_Navigator_SonstigesEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZurMutter,
                        "grpAngabenZurMutter,grpPersonSonstiges",
                        PropertyGroupKey.PersonMisc)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                    rootSiebo.Add(new NavigatorItem( // Wohnsitze_Mutter
                        NavigatorItemId.Wohnsitze_Mutter,
                        "3.3.4",
                        Resources.const_Navigator_WohnsitzEltern,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.AngabenZurMutter,
                        "grpAngabenZurMutter,grpPersonWohnsitz",
                        PropertyGroupKey.PersonAddress)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                }
                rootSiebo.GoUp();
            }
            // Balances the GoDown that opened section 3. The GoUp just above closes the mother
            // level, so the next Add is top-level 4.
            rootSiebo.GoUp();

            // Item 4, the Ausbildungen leaf, has no counterpart in the Ue1 tree. From here on each
            // section is one number higher than its Ue1 counterpart: internet is 5 instead of 4,
            // finance 6 instead of 5, Sonstiges 12 instead of 11, ErgAngaben 14 instead of 12.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Werdegang,
                "4",
                Resources.const_Navigator_Ausbildung,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.Ausbildungen,
                "grpAusbildungen",
                null));


            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.InternetPraesenz,
                "5",
                Resources.const_Navigator_MADInternet,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.InternetPraesenz,
                "grpInternetPraesenz",
                null));

            rootSiebo.GoDown();
            {
                // In this tree the internet children set subItemVisibility while the
                // pending-proceedings children at 11.1 and 11.2 do not; the Ue1 tree does it the
                // other way round.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.InternetPraesenzSites,
                    "5.1",
                    Resources.const_Navigator_MADInternetPraesenzen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.InternetPraesenz,
                    "grpInternetPraesenz,grpInternetpaesenzenSozialeNetzwerke",
                    PropertyGroupKey.MADInternetPraesensSites) { Visibility = subItemVisibility });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.InternetPraesenzSocials,
                    "5.2",
                    Resources.const_Navigator_MADInternetNetzwerke,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.InternetPraesenz,
                    "grpInternetPraesenz,grpSozialeNetzwerke",
                    PropertyGroupKey.MADInternetPraesensSocials) { Visibility = subItemVisibility });
            }
            rootSiebo.GoUp();

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.FinanzSituation,
                "6",
                Resources.const_Navigator_Finanzen,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.FinanzielleSituation,
                "grpFinanzielleSituation",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.FinanzSituationObligations,
                    "6.1",
                    Resources.const_Navigator_FinanzenVerpflichtungen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.FinanzielleSituation,
                    "grpFinanzielleSituation,grpFinanzielleVerpflichtungen",
                    PropertyGroupKey.FinanceObligations) { Visibility = subItemVisibility });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.FinanzSituationExecutions,
                    "6.2",
                    Resources.const_Navigator_FinanzenZwangsvollstreckungen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.FinanzielleSituation,
                    "grpFinanzielleSituation,grpZwangsvollstreckungen",
                    PropertyGroupKey.FinanceExecutions) { Visibility = subItemVisibility });
            }
            rootSiebo.GoUp();

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.KontakteNachrichtendienste,
                "7",
                Resources.const_Navigator_KontakteNachrichtendienste,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.KontakteNachrichtendienste,
                "grpKontakteNachrichtendienste",
                null));

            // Section 8 repeats the Ue1 section 7 structure: two member selectors without keys,
            // then three keyed entries on the parent object.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenInP13Stataten,
                "8",
                Resources.const_Navigator_BeziehungenSMBS,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten,
                "grpBeziehungenInStaaten",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13WohnsitzeBP,
                    "8.1",
                    Resources.const_Navigator_BeziehungenSMBSWohnsitzeBP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeBP,
                    "grpBeziehungenInStaaten,grpBPWohnsitze",
                    null));


                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13WohnsitzeMbP,
                    "8.2",
                    Resources.const_Navigator_BeziehungenSMBSWohnsitzeMbP,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten.WohnsitzeMbP,
                    "grpBeziehungenInStaaten,grpMbPWohnsitze",
                    null));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13Reisen,
                    "8.3",
                    Resources.const_Navigator_BeziehungenSMBSReisen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpReisen",
                    PropertyGroupKey.StateRelationsTravel));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13Angehoerige,
                    "8.4",
                    Resources.const_Navigator_BeziehungenSMBSAngehoerige,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpNaheAngehoerige",
                    PropertyGroupKey.StateRelationsRelatives));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.P13SonstigeBeziehungen,
                    "8.5",
                    Resources.const_Navigator_BeziehungenSMBSSonstige,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.BeziehungenInStaaten,
                    "grpBeziehungenInStaaten,grpSonstigeBeziehungen",
                    PropertyGroupKey.StateRelationsMisc));
            }
            rootSiebo.GoUp();

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenKriminelleVereinigungen,
                "9",
                Resources.const_Navigator_BeziehungenVereinigungen,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.BeziehungenKriminelleVereinigungen,
                "grpBeziehungenKriminelleVereinigungen",
                null));

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen,
                "10",
                Resources.const_Navigator_BeziehungenOrganisationen,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.BeziehungenVerfassungsfeindlicheOrganisationen,
                "grpBeziehungenVerfassungsfeindlicheOrganisationen",
                null));



            // Both children below keep the parent's selector and carry no Visibility initializer.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.AnhaengigeVerfahren,
                "11",
                Resources.const_Navigator_AnhaengigeVerfahren,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.AnhaengigeVerfahren,
                "grpAnhaengigeVerfahren",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.AnhaengigeVerfahrenProceedings,
                    "11.1",
                    Resources.const_Navigator_AnhaengigeVerfahrenVerfahren,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.AnhaengigeVerfahren,
                    "grpAnhaengigeVerfahren,grpAnhaengigeVerfahren",
                    PropertyGroupKey.PendingProceedingsProceedings));

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.AnhaengigeVerfahrenForeignConvictions,
                    "11.2",
                    Resources.const_Navigator_AnhaengigeVerfahrenVerurteilungen,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.AnhaengigeVerfahren,
                    "grpAnhaengigeVerfahren,grpAuslandsVerurteilungen",
                    PropertyGroupKey.PendingProceedingsForeignConvictions));
            }
            rootSiebo.GoUp();
            // Top-level 12 directly follows the GoUp that closes 11.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Sonstiges,
                "12",
                Resources.const_Navigator_Sonstiges,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.Sonstiges,
                "grpSonstiges",
                null));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SonstigesOthers,
                    "12.1",
                    Resources.const_Navigator_SonstigesUmstaende,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.Sonstiges,
                    "grpSonstiges,grpSonstigesWeitereUmstaende",
                    PropertyGroupKey.MiscOthers));

                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SonstigesFormers,
                    "12.2",
                    Resources.const_Navigator_SonstigesFruehere,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.Sonstiges,
                    "grpSonstiges,grpFruehereUeberpruefung",
                    PropertyGroupKey.MiscFormers));
            }
            rootSiebo.GoUp();

            // Heading 13 and its three reference persons are built for every check kind but
            // enabled only for Ue3IE, Ue3Erg and Ue3. With Ue2Erg, for instance, all four have
            // IsEnabled false, and CollectNavigatorNumbers skips them whatever usage value it is
            // asked for.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Referenzpersonen,
                "13",
                Resources.const_Navigator_Referenzpersonen,
                context1, null, null,
                PropertyGroupKey.Dummy)
            {
                IsEnabled = checkKind == DeclarationCheckKind.Ue3IE ||
                            checkKind == DeclarationCheckKind.Ue3Erg ||
                            checkKind == DeclarationCheckKind.Ue3
            });

            rootSiebo.GoDown();
            {
                // Each reference person has its own selector and group and is marked
                // NichtVerwendet with HideNumber. The three-way IsEnabled test is repeated on each
                // child rather than taken from the heading, so changing the enabled kinds means
                // editing all four initializers.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.RefPers1,
                    "13.1",
                    Resources.const_Navigator_Referenzperson1,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.ReferenzPerson1,
                    "grpReferenzPerson1",
                    null)
                {
                    InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet,
                    IsEnabled = checkKind == DeclarationCheckKind.Ue3IE ||
                                checkKind == DeclarationCheckKind.Ue3Erg ||
                                checkKind == DeclarationCheckKind.Ue3,
                    HideNumber = true
                });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.RefPers2,
                    "13.2",
                    Resources.const_Navigator_Referenzperson2,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.ReferenzPerson2,
                    "grpReferenzPerson2",
                    null)
                {
                    InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet,
                    IsEnabled = checkKind == DeclarationCheckKind.Ue3IE ||
                                checkKind == DeclarationCheckKind.Ue3Erg ||
                                checkKind == DeclarationCheckKind.Ue3,
                    HideNumber = true
                });

                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.RefPers3,
                    "13.3",
                    Resources.const_Navigator_Referenzperson3,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.ReferenzPerson3,
                    "grpReferenzPerson3",
                    null)
                {
                    InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet,
                    IsEnabled = checkKind == DeclarationCheckKind.Ue3IE ||
                                checkKind == DeclarationCheckKind.Ue3Erg ||
                                checkKind == DeclarationCheckKind.Ue3,
                    HideNumber = true
                });
            }
            rootSiebo.GoUp();

            // ErgAngaben is numbered 14 here and is NichtVerwendet as in the Ue1 tree.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.ErgAngaben,
                "14",
                Resources.const_Navigator_ErgaenzendeAngaben,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngaben,
                "grpErgaenzendeAngaben",
                null)
            { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet });

            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.GewPersGespraech,
                "15",
                Resources.const_Navigator_PersoenlichesGespraech,
                context1,
                dm => dm.Ue23Sicherheitserklaerung.PersoenlichesGespraech,
                "grpPersoenlichesGespraech",
                null));

            // Heading 16 mirrors Ue1 heading 14: it has a group name but no selector, and its
            // contact children sit below it.
            rootSiebo.Add(
            new NavigatorItem(
                NavigatorItemId.Erreichbarkeiten,
                "16",
                Resources.const_Navigator_Erreichbarkeiten,
                context1, null,
                "grpErreichbarkeiten",
                PropertyGroupKey.Dummy));

            rootSiebo.GoDown();
            {
                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.ErreichbarkeitenBp,
                    "16.1",
                    Resources.const_Navigator_ErreichbarkeitenBp,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.Erreichbarkeiten.KontaktBp,
                    "grpErreichbarkeiten,grpErreichbarkeitenBp",
                    null));

                rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.ErreichbarkeitenMbp,
                    "16.2",
                    Resources.const_Navigator_ErreichbarkeitenMbp,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.Erreichbarkeiten.KontaktMbp,
                    "grpErreichbarkeiten,grpErreichbarkeitenMbp",
                    null));
            }
            rootSiebo.GoUp();

            // Added only when hasReferences holds. The child numbers start with E instead of 17.,
            // so they do not follow the numeric path of their parent.
            if( hasReferences )
            {
                // Item 17 hides its number and is NichtVerwendet, while most E entries are
                // MADVerwendet. Collecting with MADVerwendet therefore yields E numbers but not
                // 17.
                rootSiebo.Add(new NavigatorItem(
                    NavigatorItemId.ErgSicherMAD,
                    "17",
                    Resources.const_Navigator_MADErgaenzendeAngaben,
                    context1,
                    dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD,
                    "grpErgaenzendeAngabenMAD",
                    null)
                { HideNumber = true, InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet });

                // Opens the E level; the matching GoUp at the end of the block runs only inside
                // this if, so the nesting stays balanced in both cases.
                rootSiebo.GoDown();
                {
                    // E1's selector returns null for any model, so this entry is defined by its
                    // group path alone. It is NichtVerwendet, unlike E2 to E6.
                    rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAngWohnsitze,
                        "E1",
                        Resources.const_Navigator_MADWohnsitze,
                        context1,
                        dm => null,
                        "grpErgaenzendeAngabenMAD,grpWohnsitzeMAD",
                        null)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet });

                    // E2 and E3 select the AngabenZuKindern and AngabenZuGeschwistern members of
                    // ErgaenzendeAngabenMAD and are MADVerwendet.
                    rootSiebo.Add(
                    new NavigatorItem(
                        NavigatorItemId.MADAngKinder,
                        "E2",
                        Resources.const_Navigator_MADKinder,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuKindern,
                        "grpErgaenzendeAngabenMAD,grpAngabenZuKindernMAD",
                        null)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet });

                    rootSiebo.Add(
                        new NavigatorItem(
                        NavigatorItemId.MADAngGeschwister,
                        "E3",
                        Resources.const_Navigator_MADGeschwister,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AngabenZuGeschwistern,
                        "grpErgaenzendeAngabenMAD,grpAngabenZuGeschwisternMAD",
                        null)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet });

                    // E4 gets its usage value after the Add rather than in an initializer.
                    rootSiebo.Add(
                        new NavigatorItem(
                        NavigatorItemId.MADAbgeschlossenenVerfahren,
                        "E4",
                        Resources.const_Navigator_MADVerfahren,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren,
                        "grpErgaenzendeAngabenMAD,grpAbgeschlosseneVerfahrenMAD",
                        null));

                    // Set through Last immediately after E4 is added and before GoDown, so it
                    // applies to E4 and not to a child. The value matches its MADVerwendet
                    // siblings.
                    rootSiebo.Last.InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet;
                    // E4.1 and E4.2 share E4's selector and split it by key. Each receives
                    // MADVerwendet through Last right after its own Add, the same pattern as E4.
                    rootSiebo.GoDown();
                    {
                        rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAbgeschlossenenVerfahrenVerfahren,
                        "E4.1",
                        Resources.const_Navigator_MADVerfahrenVerfahren,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren,
                        "grpErgaenzendeAngabenMAD,grpAbgeschlosseneVerfahrenMAD,grpErmittlungsStrafverfahren",
                        PropertyGroupKey.ClosedProceedingsProceedings));
                        rootSiebo.Last.InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet;

                        rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAbgeschlossenenVerfahrenDiziplinarmassnahmen,
                        "E4.2",
                        Resources.const_Navigator_MADVerfahrenMassnahmen,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren,
                        "grpErgaenzendeAngabenMAD,grpAbgeschlosseneVerfahrenMAD,grpDiziplinarmassnahmen",
                        PropertyGroupKey.ClosedProceedingsAction));
                        rootSiebo.Last.InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet;
                    }
                    rootSiebo.GoUp();


                    // E5 is MADVerwendet and has a three-level selector into
                    // ErgaenzendeAngabenMAD.
                    rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADKontakteNachrichtendienste,
                        "E5",
                        Resources.const_Navigator_MADNachrichtendienste,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD,
                        "grpErgaenzendeAngabenMAD,grpKontakteNachrichtendiensteMAD",
                        null)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet });

                    // E6 is a heading with the Dummy key and no selector, yet it is MADVerwendet.
                    // Its two selectable children each hold two person leaves, so group paths
                    // reach four names. Example for E6.1.1: grpErgaenzendeAngabenMAD,
                    // grpAuskunftsPersonen, grpEigeneAuskunftsPersonen, grpErsteAuskunftsPerson.
                    rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAuskunftspersonen,
                        "E6",
                        Resources.const_Navigator_MADAuskunftspersonen,
                        context1, null, null,
                        PropertyGroupKey.Dummy)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet });

                    rootSiebo.GoDown();
                    {
                        // E6.1 is MADVerwendet and CanBeSelected, while its two children are
                        // NichtVerwendet and hide their numbers.
                        rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAuskunftspersonen_bP,
                        "E6.1",
                        Resources.const_Navigator_MADAuskunftspersonenBP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen,
                        "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpEigeneAuskunftsPersonen",
                        null)
                        { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet, CanBeSelected = true });

                        rootSiebo.GoDown();
                        {
                            rootSiebo.Add(new NavigatorItem(
                            NavigatorItemId.MADAuskunftspersonen_bP_1,
                            "E6.1.1",
                            Resources.const_Navigator_MADAuskunftspersonenBP1,
                            context1,
                            dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ErsteAuskunftsPerson,
                            "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpEigeneAuskunftsPersonen,grpErsteAuskunftsPerson",
                            null)
                            { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                            rootSiebo.Add(new NavigatorItem(
                            NavigatorItemId.MADAuskunftspersonen_bP_2,
                            "E6.1.2",
                            Resources.const_Navigator_MADAuskunftspersonenBP2,
                            context1,
                            dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ZweiteAuskunftsPerson,
                            "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpEigeneAuskunftsPersonen,grpZweiteAuskunftsPerson",
                            null)
                            { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                        }
                        // Closes E6.1 so that the partner entry becomes E6.2 rather than E6.1.3.
                        rootSiebo.GoUp();

                        // E6.2 mirrors E6.1 but selects PartnerAuskunftsPersonen and uses the
                        // grpPartnerAuskunftsPersonen group.
                        rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADAuskunftspersonen_mbP,
                        "E6.2",
                        Resources.const_Navigator_MADAuskunftspersonenMbP,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen,
                        "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpPartnerAuskunftsPersonen",
                        null)
                        { InErgaenzendeAngabenVerwendet = VerwendungInEAs.MADVerwendet, CanBeSelected = true });

                        rootSiebo.GoDown();
                        {
                            rootSiebo.Add(new NavigatorItem(
                            NavigatorItemId.MADAuskunftspersonen_mbP_1,
                            "E6.2.1",
                            Resources.const_Navigator_MADAuskunftspersonenMbP1,
                            context1,
                            dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ErsteAuskunftsPerson,
                            "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpPartnerAuskunftsPersonen,grpErsteAuskunftsPerson",
                            null)
                            { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });

                            rootSiebo.Add(new NavigatorItem(
                            NavigatorItemId.MADAuskunftspersonen_mbP_2,
                            "E6.2.2",
                            Resources.const_Navigator_MADAuskunftspersonenMbP2,
                            context1,
                            dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ZweiteAuskunftsPerson,
                            "grpErgaenzendeAngabenMAD,grpAuskunftsPersonen,grpPartnerAuskunftsPersonen,grpZweiteAuskunftsPerson",
                            null)
                            { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet, HideNumber = true });
                        }
                        rootSiebo.GoUp();
                    }
                    // Closes the E6 level. The three GoDowns opened inside E6 (at E6, E6.1 and
                    // E6.2) are balanced by the GoUps after E6.1, after E6.2 and this one.
                    rootSiebo.GoUp();

                    // E7 is NichtVerwendet and selects the nested ErgaenzendeAngaben of the MAD
                    // block, not the top-level ErgaenzendeAngaben of item 14.
                    rootSiebo.Add(new NavigatorItem(
                        NavigatorItemId.MADZusaetzlicheAngaben,
                        "E7",
                        Resources.const_Navigator_MADZusaetzlicheAngaben,
                        context1,
                        dm => dm.Ue23Sicherheitserklaerung.ErgaenzendeAngabenMAD.ErgaenzendeAngaben,
                        "grpErgaenzendeAngabenMAD,grpZusaetzlicheAngabenMAD",
                        null)
                    { InErgaenzendeAngabenVerwendet = VerwendungInEAs.NichtVerwendet });

                }
                // Closes item 17 so the builder is back at the top level before Items is returned.
                // When hasReferences is false, neither the GoDown nor this GoUp runs.
                rootSiebo.GoUp();
            }

            return rootSiebo.Items;
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für den Auftrag und die Dienststellenangaben
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateAuftragsNavigatorItems(
        DeclarationPersonKind personKind,
        DeclarationCheckKind checkKind,
        IAuftragsdatenModel auftragsdaten)
        {
            // Order tree for the SiBe role: four flat items, with no GoDown and no
            // NavigatorContext. personKind and checkKind are not read; only auftragsdaten matters.
            // These items use the longer NavigatorItem constructor, which takes a selector from
            // the model root together with the interface type instead of a context.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Dienstelle,
                    "1",
                    Resources.const_Navigator_Auftrags_1,
                    null, null,
                    dm => dm.DienststellenAngaben,
                    typeof(IDienststellenAngaben),
                    null,
                    "grpDatumDerBearbeitung",
                    null)
             { HideNumber = true });

            // Entry 2 selects AuftragSicherheitserklaerung from the model root with its interface
            // type.
            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Person,
                    "2",
                    Resources.const_Navigator_Auftrags_2,
                    null, null,
                    dm => dm.AuftragSicherheitserklaerung,
                    typeof(IAuftragSicherheitserklaerung),
                    null,
                    "grpPersonendaten",
                    null)
             { HideNumber = true });

            // Item 3 is the only entry whose visibility depends on input: Visible when
            // auftragsdaten is non-null, Collapsed otherwise. Since item 4 is always Collapsed, a
            // model without order data shows only items 1 and 2.
            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Auftragsdaten,
                    "3",
                    Resources.const_Navigator_Auftrags_3,
                    null, null,
                    dm => dm.Auftragsdaten,
                    typeof(IAuftragsdaten),
                    null,
                    "grpAuftragSue",
                    null)
             {
                 Visibility = ((auftragsdaten != null) ? Visibility.Visible : Visibility.Collapsed),
                 HideNumber = true
             });

            // Always created Collapsed in this tree. CreateNachberichtNavigatorItems builds the
            // same entry without that setting.
            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Nachbericht,
                    "4",
                    Resources.const_Navigator_Auftrags_4,
                    null, null,
                    dm => dm.Nachbericht,
                    typeof(IAuftragNachbericht),
                    null,
                    "grpAuftragNachbericht",
                    null)
             { Visibility = Visibility.Collapsed, HideNumber = true });

            // Returns the four flat items; their Visibility values were fixed at construction.
            return rootSiebo.Items;
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für den Nachbericht und die Dienststellenangaben
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateNachberichtNavigatorItems(
        )
        {
            // Same first two items as the order tree, then the Nachbericht entry with number 4 and
            // no item 3. CreateNavigatorItems never returns this tree.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Dienstelle,
                    "1",
                    Resources.const_Navigator_Auftrags_1,
                    null, null,
                    dm => dm.DienststellenAngaben,
                    typeof(IDienststellenAngaben),
                    null,
                    "grpDatumDerBearbeitung",
                    null)
             { HideNumber = true });

            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Person,
                    "2",
                    Resources.const_Navigator_Auftrags_2,
                    null, null,
                    dm => dm.AuftragSicherheitserklaerung,
                    typeof(IAuftragSicherheitserklaerung),
                    null,
                    "grpPersonendaten",
                    null)
             { HideNumber = true });

            // Here the Nachbericht entry has no Visibility initializer, unlike its collapsed twin
            // in the order tree.
            rootSiebo.Add(
                new NavigatorItem(
                NavigatorItemId.SiBe_Nachbericht,
                "4",
                Resources.const_Navigator_Auftrags_4,
                null, null,
                dm => dm.Nachbericht,
                typeof(IAuftragNachbericht),
                null,
                "grpAuftragNachbericht",
                null)
             { HideNumber = true });

            return rootSiebo.Items;
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für das Anschreiben C1
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateAnschreibenC1NavigatorItems()
        {
            // Two flat items: the shared DienststellenAngaben entry numbered 1 and the
            // AnschreibenC1 entry numbered 4. CreateNavigatorItems returns this tree for a SiBe
            // session whenever AnschreibenC1 is set.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Dienstelle,
                    "1",
                    Resources.const_Navigator_Auftrags_1,
                    null, null,
                    dm => dm.DienststellenAngaben,
                    typeof(IDienststellenAngaben),
                    null,
                    "grpDatumDerBearbeitung",
                    null)
             { HideNumber = true });

            // The letter entry takes its own selector, interface type and group; like the other
            // SiBe items it hides its number.
            rootSiebo.Add(
                new NavigatorItem(
                NavigatorItemId.SiBeAnschreibenC1,
                "4",
                Resources.const_Navigator_Auftrags_5,
                null, null,
                dm => dm.AnschreibenC1,
                typeof(IAnschreibenC1),
                null,
                "grpAnschreibenC1",
                null)
             { HideNumber = true });

            return rootSiebo.Items;
        }

        /// <summary>
        /// Erzeugen der Navigationselemente für das Anschreiben C4
        /// </summary>
        public static IEnumerable<INavigatorItem> CreateAnschreibenC4NavigatorItems()
        {
            // Same layout as the C1 tree; only the id, text, selector, interface type and group of
            // the second entry differ. CreateNavigatorItems reaches it only when AnschreibenC1 is
            // null.
            ObservableTreeBuilder<INavigatorItem> rootSiebo = new ObservableTreeBuilder<INavigatorItem>();

            rootSiebo.Add(
                new NavigatorItem(
                    NavigatorItemId.SiBe_Dienstelle,
                    "1",
                    Resources.const_Navigator_Auftrags_1,
                    null, null,
                    dm => dm.DienststellenAngaben,
                    typeof(IDienststellenAngaben),
                    null,
                    "grpDatumDerBearbeitung",
                    null)
             { HideNumber = true });

            rootSiebo.Add(
                new NavigatorItem(
                NavigatorItemId.SiBeAnschreibenC4,
                "4",
                Resources.const_Navigator_Auftrags_6,
                null, null,
                dm => dm.AnschreibenC4,
                typeof(IAnschreibenC4),
                null,
                "grpAnschreibenC4",
                null)
             { HideNumber = true });

            return rootSiebo.Items;
        }

        /// <summary>
        /// Liste aller referenzierbaren Navigationsnummern
        /// </summary>
        public static List<string> ReferableNavigatorNumbers
        {
            // Returns the static instance itself, not a copy, so a caller that clears or fills it
            // changes what every later caller sees.
            get { return referableNavigatorNumbers; }
        }

        /// <summary>
        /// Liste aller referenzierbaren MAD-Navigationsnummern
        /// </summary>
        public static List<string> ReferableMADNavigatorNumbers
        {
            // Same rule as ReferableNavigatorNumbers: the one static MAD list is handed out by
            // reference.
            get { return referableMADNavigatorNumbers; }
        }

        /// <summary>
        /// Sammeln der Navigationsnummern aller aktivierten Elemente mit der angegebenen Verwendung
        /// </summary>
        public static void CollectNavigatorNumbers(IEnumerable<INavigatorItem> navItems, VerwendungInEAs verw, List<string> numbers)
        {
            // The target list is cleared first, even when navItems is null, so a null sequence
            // leaves numbers empty. A null numbers list throws here, before any other step.
            numbers.Clear();

            if( navItems != null )
            {
                // The foreach casts each element to NavigatorItem, so every element of navItems
                // must be a NavigatorItem or the loop throws InvalidCastException. Only the
                // elements of the sequence itself are visited: children are included only if the
                // sequence already contains them.
                foreach( NavigatorItem navItem in navItems )
                {
                    // IsEnabled is checked before the usage value. For an Ue2 kind in the Ue23
                    // tree this drops heading 13 and all three reference persons.
                    if (navItem.IsEnabled) // Dadurch wird ein NavItem, welches aufgrund von IsEnabled, disabled wird nicht verwendet
                    {
                        // Only items whose InErgaenzendeAngabenVerwendet equals verw go further.
                        // Example: with every item of block 17 in the sequence, MADVerwendet
                        // yields E2, E3, E4, E4.1, E4.2, E5, E6, E6.1 and E6.2, but not 17, E1, E7
                        // or the four person leaves under E6.
                        if(navItem.InErgaenzendeAngabenVerwendet.Equals(verw))
                        {
                            // An item with a Number adds it first and then one entry per non-empty
                            // suffix, so the entries for one item stay together in that order.
                            if(!string.IsNullOrEmpty(navItem.Number))
                            {
                                numbers.Add(navItem.Number);

                                if(navItem.AdditionalSuffixes != null)
                                {
                                    foreach(string s in navItem.AdditionalSuffixes)
                                    {
                                        if(!string.IsNullOrEmpty(s))
                                        {
                                            // Dots and spaces are trimmed only at both ends, so
                                            // the joined result gets its single separating dot
                                            // from the format string. Example: Number "5" with
                                            // suffix " .a. " gives "5.a", while "a.b" stays
                                            // "5.a.b". A suffix of only dots and spaces, such as
                                            // "..", passes the empty check, trims to nothing and
                                            // yields "5.".
                                            string suffix = s.Trim(new char[] { '.', ' ' });
                                            numbers.Add(string.Format("{0}.{1}", navItem.Number, suffix));
                                        }
                                    }
                                }
                            }
                            else if(!string.IsNullOrEmpty(navItem.Text))
                            {
                                // Items without a Number fall back to their Text, and no suffixes
                                // are appended in that case. Items with neither Number nor Text
                                // are left out.
                                numbers.Add(navItem.Text);
                            }
                        }
                    }
                }

                // An empty first entry is inserted only when something was collected; an empty
                // result stays empty. Example: collecting "5.1" and "5.2" gives "", "5.1", "5.2",
                // so callers that index the list must allow for this leading entry.
                if(numbers.Count > 0)
                {
                    numbers.Insert(0, "");
                }
            }
        }
    }
}
