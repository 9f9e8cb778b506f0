/*
 * Declares the screen contract for a whole Ue1 declaration as a set of section screens. Each
 * section is a settable property typed by its own interface, so a section can be replaced or bound
 * on its own. PersonKind is the only member without a setter in this interface. Unlike
 * IUe23Sicherheitserklaerung, it has no check kind, parent data, education, reference persons or
 * separate partner residences.
 */
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces
{
    public interface IUe1Sicherheitserklaerung : Caliburn.Micro.IScreen, Caliburn.Micro.IHaveDisplayName, System.ComponentModel.INotifyPropertyChanged, Caliburn.Micro.IActivate, Caliburn.Micro.IDeactivate, Caliburn.Micro.IGuardClose, Caliburn.Micro.IClose, Caliburn.Micro.INotifyPropertyChangedEx, IModelContainer
    {
        Else.Model.Types.DeclarationPersonKind PersonKind { get; }

        /// <summary>
        /// Typed as IPersonalienUe1, where the Ue23 declaration uses IPersonalienUe23 for the same
        /// slot; the other section types are shared between the two declarations.
        /// </summary>
        IPersonalienUe1 Personalien { get; set; }
        IWohnsitzDeutschland WohnsitzeDeutschland { get; set; }
        IWohnsitzAusland WohnsitzeAusland { get; set; }
        IPersonalienLebenspartner LebensPartnerPersonalien { get; set; }
        IWeiterePersonalien WeiterePersonalien { get; set; }
        IMADInternetSozialeNetze InternetPraesenz { get; set; }
        IFinanzielleSituation FinanzielleSituation { get; set; }
        IKontakteNachrichtendienste KontakteNachrichtendienste { get; set; }
        IBeziehungenInStaaten BeziehungenInStaaten { get; set; }
        IBeziehungenKriminelleVereinigungen BeziehungenKriminelleVereinigungen { get; set; }
        IBeziehungenVerfassungsfeindlicheOrganisationen BeziehungenVerfassungsfeindlicheOrganisationen { get; set; }
        IAnhaengigeVerfahren AnhaengigeVerfahren { get; set; }
        ISonstiges Sonstiges { get; set; }
        IErgaenzendeAngaben ErgaenzendeAngaben { get; set; }
        IPersoenlichesGespraech PersoenlichesGespraech { get; set; }
        IErreichbarkeit Erreichbarkeiten { get; set; }
        string DocumentId { get; set; }
    }

}
