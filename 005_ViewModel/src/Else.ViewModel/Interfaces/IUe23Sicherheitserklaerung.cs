/*
 * Declares the screen contract for a Ue23 declaration as a composition of settable section
 * screens. It carries everything IUe1Sicherheitserklaerung has and adds a settable CheckKind, the
 * partner's residences, father and mother data, education, three reference persons and the MAD
 * supplementary section. Sections are exposed through their interfaces, so an implementation can
 * supply any screen that fulfils them.
 */
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IUe23Sicherheitserklaerung : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, IModelContainer
    {
        Else.Model.Types.DeclarationPersonKind PersonKind { get; }
        /// <summary>
        /// Settable, unlike PersonKind, which this interface exposes only for reading.
        /// </summary>
        Else.Model.Types.DeclarationCheckKind CheckKind { get; set; }

        IPersonalienUe23 Personalien { get; set; }
        IWohnsitzDeutschland WohnsitzeDeutschland { get; set; }
        IWohnsitzAusland WohnsitzeAusland { get; set; }
        IPersonalienLebenspartner LebensPartnerPersonalien { get; set; }
        /// <summary>
        /// The partner's residences reuse IWohnsitzDeutschland and IWohnsitzAusland, the same types
        /// as the person's own, so any change to those interfaces affects both slots.
        /// </summary>
        IWohnsitzDeutschland LebensPartnerWohnsitzeDeutschland { get; set; }
        IWohnsitzAusland LebensPartnerWohnsitzeAusland { get; set; }
        IWeiterePersonalien WeiterePersonalien { get; set; }
        /// <summary>
        /// Father and mother share the IPersonalienEltern type and differ only by property.
        /// </summary>
        IPersonalienEltern AngabenZumVater { get; set; }
        IPersonalienEltern AngabenZurMutter { get; set; }
        IAusbildung Ausbildungen { get; set; }
        IMADInternetSozialeNetze InternetPraesenz { get; set; }
        IFinanzielleSituation FinanzielleSituation { get; set; }
        IKontakteNachrichtendienste KontakteNachrichtendienste { get; set; }
        IBeziehungenInStaaten BeziehungenInStaaten { get; set; }
        IBeziehungenKriminelleVereinigungen BeziehungenKriminelleVereinigungen { get; set; }
        IBeziehungenVerfassungsfeindlicheOrganisationen BeziehungenVerfassungsfeindlicheOrganisationen { get; set; }
        IAnhaengigeVerfahren AnhaengigeVerfahren { get; set; }
        ISonstiges Sonstiges { get; set; }
        /// <summary>
        /// Reference persons are three fixed properties rather than a collection, so adding a
        /// fourth means a new member here and in every implementation.
        /// </summary>
        IReferenzPerson ReferenzPerson1 { get; set; }
        IReferenzPerson ReferenzPerson2 { get; set; }
        IReferenzPerson ReferenzPerson3 { get; set; }
        IErgaenzendeAngaben ErgaenzendeAngaben { get; set; }
        IPersoenlichesGespraech PersoenlichesGespraech { get; set; }
        IErreichbarkeit Erreichbarkeiten { get; set; }
        IMADErgaenzendeAngaben ErgaenzendeAngabenMAD { get; set; }
        string DocumentId { get; set; }
    }


}
