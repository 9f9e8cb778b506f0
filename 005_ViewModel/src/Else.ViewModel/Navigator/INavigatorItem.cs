/*
 * Defines the node contract for a navigator tree and the enums it uses. Each INavigatorItem
 * reaches its parent, root and children (through IObservableTree). It carries display data such as
 * number, text, path, level, visibility, expansion and selection. It holds a ValidationState that
 * can be set directly or through SetStateAndValidate with a validation callback. Nodes link the
 * tree to content: ModelProvider, GetValidationModel, GetScreenModel and GetOrCreateScreen all
 * take an IDocumentModel, and ScreenInterfaceType names the screen interface. NavigatorItemId
 * enumerates the sections nodes stand for.
 */
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.ViewModel.Framework;
using Caliburn.Micro;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Else.ViewModel.Navigator
{
    /// <summary>
    /// Children come from IObservableTree as an ObservableCollection, so collection-change
    /// notifications reach bound views; IDisposable obliges each owner of an item to call Dispose.
    /// </summary>
    public interface INavigatorItem : IObservableTree<INavigatorItem>, IDisposable
    {
        NavigatorContext NavigatorContext { get; }
        INavigatorItem Parent { get; }

        NavigatorItemId ItemId { get; set; }
        string Number { get; set; }
        bool HideNumber { get; set; }
        string Text { get; set; }
        string Path { get; }
        NavigatorLevel Level { get; }

        ValidationState State { get; set; }
        /// <summary>
        /// Unlike the State setter, this takes the validation work as an Action on the item, so the
        /// caller decides how the item is validated.
        /// </summary>
        void SetStateAndValidate(ValidationState newState, Action<INavigatorItem> validateItem);
        void NotifyUpdateState();

        bool CanExpand { get; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        bool IsSelectable { get; }
        Visibility Visibility { get; set; }
        bool IsEnabled { get; set; }

        INavigatorItem RootNode { get; }

        /// <summary>
        /// Maps a whole document model to the model for this node; GetValidationModel and
        /// GetScreenModel take the same input, so validation and display can use different models.
        /// </summary>
        Func<IDocumentModel, IModel> ModelProvider { get; }
        System.Type ScreenInterfaceType { get; }

        IModel GetValidationModel(IDocumentModel docModel);
        IModel GetScreenModel(IDocumentModel docModel);
        /// <summary>
        /// CachedScreen and GetCachedScreen take no document model, while GetOrCreateScreen does,
        /// so it is the only member here given the input needed to build a screen.
        /// </summary>
        IScreen CachedScreen { get; }
        IScreen GetCachedScreen();
        IScreen GetOrCreateScreen(IDocumentModel docModel);

        /// <summary>
        /// Context "Personalien/$Rolle/Verlinkungen" --> Links auf Personalien_bP, Sonstiges_bP, ...
        /// </summary>
        string ViewContext { get; }

        /// <summary>
        /// Sprungliste ("Personalien_bP", "ErgAngaben", ...)
        /// </summary>
        string TargetLocation { get; }

        /// <summary>
        /// Gruppierungsschlüssel für Hierarchiezuweisung in EAs
        /// bP: Betroffene Person, PM: Partner, M: Mutter, V: Vater, S: Sonstige, N: keine
        /// </summary>
        object PropertyGroupKey { get; }

        /// <summary>
        /// Hilfsattr für Navigatoransicht.
        /// True wenn Personalien wie z.B. Name, Rufname oder der Nachname des Partenrs in Ergänzende Angaben verwendet wird.
        /// </summary>
        VerwendungInEAs InErgaenzendeAngabenVerwendet { get; set; }

        /// <summary>
        /// Suffix welches mit dem PN eines Personalien-Navigator-Items angehängt werden können.
        /// </summary>
        string[] AdditionalSuffixes { get; set; }
    }

    /// <summary>
    /// Generic so the tree shape can be expressed independently of the node type; INavigatorItem
    /// uses itself as T.
    /// </summary>
    public interface IObservableTree<T>
    {
        ObservableCollection<T> Children { get; }
    }

    /// <summary>
    /// Undefined is the first member and therefore the default value of a field of this type.
    /// </summary>
    public enum VerwendungInEAs
    {
        Undefined,
        NichtVerwendet,
        Verwendet,
        MADVerwendet
    }

    /// <summary>
    /// Undefined is value 0, so a freshly defaulted state is neither Valid nor Invalid.
    /// </summary>
    public enum ValidationState
    {
        Undefined,
        Invalid,
        Valid
    }

    /// <summary>
    /// Values are implicit, running 0 to 3 in declaration order, so numeric comparisons follow this
    /// order.
    /// </summary>
    public enum NavigatorLevel
    {
        Level0,//Root
        Level1,
        Level2,
        LevelN
    }

    /// <summary>
    /// Undefined is 0 and thus the default. All other values are implicit, so inserting a member
    /// shifts the number of every later one, which matters wherever these values are stored or
    /// compared as numbers.
    /// </summary>
    public enum NavigatorItemId
    {
        Undefined,

        //Level1
        Angaben_bP,
        Personalien_bP,
        Namen_bP,
        GebIdent_bP,
        Sonstiges_bP,
        Beruf_bP,
        WohnsitzeD_bP,
        WohnsitzeAus_bP,

        Angaben_mbP,
        Personalien_mbP,
        Namen_mbP,
        GebIdent_mbP,
        Sonstiges_mbP,
        Beruf_mbP,
        WohnsitzeD_mbP,
        WohnsitzeAus_mbP,

        WeiterePersonen,
        AngabenWeiterePersonen,

        AngabenVater,
        Namen_Vater,
        GebIdent_Vater,
        Sonstiges_Vater,
        Wohnsitze_Vater,

        AngabenMutter,
        Namen_Mutter,
        GebIdent_Mutter,
        Sonstiges_Mutter,
        Wohnsitze_Mutter,

        Werdegang,

        //Level1 - MAD
        MADAuskunftspersonen,
        MADAuskunftspersonen_bP,
        MADAuskunftspersonen_bP_1,
        MADAuskunftspersonen_bP_2,
        MADAuskunftspersonen_mbP,
        MADAuskunftspersonen_mbP_1,
        MADAuskunftspersonen_mbP_2,

        InternetPraesenz,
        InternetPraesenzSites,
        InternetPraesenzSocials,

        FinanzSituation,
        FinanzSituationObligations,
        FinanzSituationExecutions,

        KontakteNachrichtendienste,

        BeziehungenInP13Stataten,
        P13WohnsitzeBP,
        P13WohnsitzeMbP,
        P13Reisen,
        P13Angehoerige,
        P13SonstigeBeziehungen,

        BeziehungenKriminelleVereinigungen,
        BeziehungenVerfassungsfeindlicheOrganisationen,

        AnhaengigeVerfahren,
        AnhaengigeVerfahrenProceedings,
        AnhaengigeVerfahrenForeignConvictions,

        Sonstiges,
        SonstigesOthers,
        SonstigesFormers,

        Referenzpersonen,
        RefPers1,
        RefPers2,
        RefPers3,

        ErgAngaben,

        GewPersGespraech,
        Erreichbarkeiten,
        ErreichbarkeitenBp,
        ErreichbarkeitenMbp,

        ErgSicherMAD,
        MADAngWohnsitze,
        MADAngKinder,
        MADAngGeschwister,

        MADAbgeschlossenenVerfahren,
        MADAbgeschlossenenVerfahrenVerfahren,
        MADAbgeschlossenenVerfahrenDiziplinarmassnahmen,
        MADKontakteNachrichtendienste,
        MADZusaetzlicheAngaben,

        //Level1 - SiBe
        SiBe_Dienstelle,
        SiBe_Person,
        SiBe_Auftragsdaten,
        SiBe_Nachbericht,

        //Level2 - SiBe
        SiBeAnschreibenC1,
        SiBeAnschreibenC4
    }
}
