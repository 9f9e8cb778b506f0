/*
 * Declares three enums of keys: UIStateKeys for the form areas, grouped by the existing comments;
 * UIStateKeysNewDeclaration for the new-declaration and new-order dialogs; and UIStateKeysShell
 * for shell commands. Apart from the Partnership members, no member has an explicit value, so each
 * takes the value after the one above it. Many list areas share one four-member shape: a
 * collection key followed by New, Remove and Detail keys. Integer values overlap between the three
 * enums, so only the enum type tells them apart.
 */
using System;
using Else.Base.Types;


namespace Else.ViewModel 
{
    /// <summary>
    /// Attribute.
    /// </summary>    
    public enum UIStateKeys
    {
        //zivilstand Keys. DO NOT CHANGE ORDER
        PartnershipSingle = 0,
        /// <summary>
        /// The explicit values 0 to 7 fix the Partnership keys, but the implicit members after them
        /// still count on from 7, so inserting a member anywhere in this enum shifts every later
        /// value.
        /// </summary>
        PartnershipMarried = 1,
        PartnershipWidowed = 2,
        PartnershipDivorced = 3,
        PartnershipPartnership = 4,
        PartnershipLivingApart = 5,
        PartnershipPermanentPartnership = 6,
        PartnershipPartnerDied = 7,

        /// <summary>
        /// Continues from PartnershipPartnerDied = 7, so Cities is 8, Zips 9, Ranks 10, States 11,
        /// FederalStates 12 and ViewEnabled 13.
        /// </summary>
        Cities,

        Zips,

        Ranks,

        States,

        FederalStates,

        ViewEnabled,

        //Previous Names
        PreviousNames,
        /// <summary>
        /// With PreviousNames at 14, PreviousNameNew, PreviousNameRemove and PreviousNameDetail
        /// take 15 to 17, and FirstNames starts the next group at 18.
        /// </summary>
        PreviousNameNew,
        PreviousNameRemove,
        PreviousNameDetail,

        //Fistnames
        FirstNames,
        FirstNameNew,
        FirstNameRemove,
        FirstNameDetail,

        //Previous FirstNames
        PreviousFirstNames,
        PreviousFirstNameNew,
        PreviousFirstNameRemove,
        PreviousFirstNameDetail,

        //Nationalities
        Nationalities,
        NationalityNew,
        NationalityRemove,
        NationalityDetail,

        //Residences - I -
        InternalResidences,
        InternalResidenceNew,
        InternalResidenceRemove,
        InternalResidenceDetail,

        //Residences - GDR -
        GDRResidences,
        GDRResidenceNew,
        GDRResidenceRemove,
        GDRResidenceDetail,

        //Residences -E-
        ExternalResidences,
        ExternalResidenceNew,
        ExternalResidenceRemove,
        ExternalResidenceDetail,

        //Residences AdressErhebungsObj
        ObsoleteResidence,

        //professions
        Professions,
        ProfessionRanks,

        //sonstiges
        NoFinallyInterviewWanted,
        FinallyInterviewDetails,

        // persons
        MorePersons,
        MorePersonsNew,
        MorePersonsRemove,
        MorePersonsDetail,
        /// <summary>
        /// ParentUnknownOrPostprocessing follows the Detail key of the persons group, so this group
        /// has five members rather than four.
        /// </summary>
        ParentUnknownOrPostprocessing,

        //Activities
        Activities,
        ActivityNew,
        ActivityRemove,
        ActivityDetail,

        //trips
        Trips,
        TripNew,
        TripRemove,
        TripDetail,

        //Miscs
        Miscs,
        MiscNew,
        MiscRemove,
        MiscDetail,

        //AddOns
        AddOns,
        AddOnNew,
        AddOnRemove,
        AddOnDetail,

        //mbp-daten
        NombPData,
        DetailsMbp,

        //obsoletreferpersons
        ObsoleteRefPersons,

        /// <summary>
        /// ResidenceVisible stands alone after ObsoleteRefPersons, apart from the residence groups
        /// further up.
        /// </summary>
        ResidenceVisible,

        //penalties
        Penalties,
        PenaltyNew,
        PenaltyRemove,
        PenaltyDetail,

        //actions
        Actions,
        ActionNew,
        ActionRemove,
        ActionDetail,

        //contacts
        Contacts,
        ContactNew,
        ContactRemove,
        ContactDetail,

        Address,

        //Bereich 8 - Nachbereitung
        NBTaetigkeitFreitext,

        NBHatUeArt,

        NBSeTUe1,
        
        NBSeTUe2,
        
        NBSeTUe2Sabo,
        
        NBSeTUe3,
        
        NBSeTUe3IE,
        
        /// <summary>
        /// Several keys here exist both bare and with an IsTrue suffix, such as NBSichEmpfTaet and
        /// NBSichEmpfTaetIsTrue; each is a separate member with its own value.
        /// </summary>
        NBSichEmpfTaet,
        
        NBNieSichEmpfTaet,
        
        NBNichtMehrSichEmpfTaet,
        
        NBSichEmpfTaetIsTrue,
        
        NBNieSichEmpfTaetIsTrue,
        
        NBNichtMehrSichEmpfTaetIsTrue,
        
        NBSichErhebAendIsTrue,
        
        NBSichAktuIsTrue,
        
        NBSichSiBeUeberpruefungsArt,
        
        NBSichAktuIsTrueYes,
        
        NBSichAktuIsTrueNo,
        
        NBSichErsichtlVeraendIsTrue,
        
        NBAktualisierungIsTrueAndMbp,

        NBAktualisierungIsTruePartner,

        NBSichBpHatZugestimmtIsTrue,

        NBSichMbpHatZugestimmtIsTrue,

        NBSichPartnerHatZugestimmtIsTrue,

        NBSichWeiterAufbew2817,

        NBSichWeiterAufbew2818,

        NBSichWeiterAufbew2817IsTrue,

        NBSichWeiterAufbew2818IsTrue,

        NBSichVernichtet,

        NBSichAbgegeben,

        NBSichVernichtetIsTrue,

        NBSichAbgegebenIsTrue,

        NBSichSonstIsTrue,

        //Bereich 6 - Anlaesse
        ADPhotoPhysicalBp,

        ADPhotoElectronicalBp,

        ADPhotoPhysicalMbp,

        ADPhotoElectronicalMbp,

        ADUeFirst,
        
        ADUeRepeated,
        
        ADUeRepeatedIsTrue,
        
        ADUe1,
        
        ADUe2,
        
        ADUe2OrSabo,

        ADUe2Sabo,
                
        ADUe3,
        
        ADUe3IE,

        ADBpConfirmedIsTrue,

        ADMbpConfirmedIsTrue,

        ADPartnerConfirmedIsTrue,

        // Bereich 3 - Relevante Verwendungen
        SEinstUe,
        
        SEinstUeIsTrue,

        BeorderungUe,
        
        BeorderungUeIsTrue,
        
        DirektEinstUe,
        
        DirektEinstUeIsTrue,
        
        FunktSaboSchutz,

        SiBeDienststelle,
        
        Taetigkeitsbezeichnung,

        Waffenausbildung,
        
        WaffenausbildungIsTrue,

        //Residences - I -
        P13ResidencesBp,
        /// <summary>
        /// The P13 residence keys repeat the four-member shape twice, once with a Bp suffix and
        /// once with an Mbp suffix; the Internetpraesenzen and SozialeNetze groups below do the
        /// same.
        /// </summary>
        P13ResidenceNewBp,
        P13ResidenceRemoveBp,
        P13ResidenceDetailBp,

        P13ResidencesMbp,
        P13ResidenceNewMbp,
        P13ResidenceRemoveMbp,
        P13ResidenceDetailMbp,

        //Children
        Children,

        ChildrenNew,
        ChildrenRemove,
        ChildrenDetail,

        /// <summary>
        /// MiscVisible and SexVisible follow the Children group without New, Remove or Detail keys
        /// of their own.
        /// </summary>
        MiscVisible,

        SexVisible,

        // FormerNationalities
        FormerNationalities,
        
        FormerNationalityNew,
        
        FormerNationalityRemove,
        
        FormerNationalityDetail,

        // Internetpraesenzen BP
        InternetpraesenzenBp,
        InternetpraesenzNewBp,
        InternetpraesenzRemoveBp,
        InternetpraesenzDetailBp,
        
        // Internetpraesenzen MBP
        InternetpraesenzenMbp,
        InternetpraesenzNewMbp,
        InternetpraesenzRemoveMbp,
        InternetpraesenzDetailMbp,

        // Soziale Netze BP
        SozialeNetzeBp,
        SozialesNetzNewBp,
        SozialesNetzRemoveBp,
        SozialesNetzDetailBp,
        
        // Soziale Netze MBP
        SozialeNetzeMbp,
        SozialesNetzNewMbp,
        SozialesNetzRemoveMbp,
        SozialesNetzDetailMbp,

        /// <summary>
        /// Last member of UIStateKeys; appending a new member after it leaves every existing value
        /// unchanged.
        /// </summary>
        C4AnlageSiErklConfirmedIsTrue,
    }
    /// <summary>
    /// Attribute für den Neu-Dialog Übernahme von Registrierungsdaten.
    /// </summary>
    public enum UIStateKeysNewDeclaration
    {
        //NewDeclaration Validation
        NewDeclarationUe1,
        /// <summary>
        /// Numbering starts at 0 with NewDeclarationUe1, so NewDeclarationUe2 is 1,
        /// NewDeclarationPersonSelected 7 and NewOrderCanContinue 8.
        /// </summary>
        NewDeclarationUe2,
        NewDeclarationUe2Sabotage,
        NewDeclarationUe3,
        NewDeclarationUe3Erg,
        NewDeclarationUe3IE,
        NewDeclarationCanContinue,
        NewDeclarationPersonSelected,

        // NewOrder Validation
        NewOrderCanContinue,
    }
    /// <summary>
    /// Attribute für die Shell.
    /// </summary>
    public enum UIStateKeysShell
    {
        /// <summary>
        /// ShellNewDocument is 0 and each following member adds one, up to ShellAbout at 30.
        /// </summary>
        ShellNewDocument,
        ShellOpenDocument,
        ShellExit,
        ShellMovePrev,
        ShellMoveNext,
        ShellCanSaveProtectedOnly,
        ShellSave,
        ShellSaveSiBe,
        ShellSaveAs,
        ShellSaveAsUnprotected,
        ShellSaveAsProtected,
        ShellSaveAsSiBe,
        ShellPrint,
        ShellPrintDraft,
        ShellPrintBlank,
        ShellCheck,
        ShellCreate,
        ShellCreateAndSend,
        ShellCreateAndSendBwi,
        ShellCreateAndSendByMail,
        ShellCreatePrintOnly,
        ShellHelpBPCreateAndSend,
        ShellHelpSiBeCreateAndSend,
        ShellHelpSiBeCreatePrintOnlyWithDeclaration,
        ShellHelpSiBeCreatePrintOnlyWithoutDeclaration,
        ShellHelp,
        ShellHelpAsPdf,
        ShellTerminate,
        ShellVisibleWhenDocumentOpened,
        ShellSettings,
        ShellAbout
    }
}
