/*
 * Maps each screen interface to its view model in Caliburn.Micro's SimpleContainer with
 * PerRequest. As a result, every request for an interface builds a fresh view model, and two
 * requests never share state. RegisterViewModels runs against a given container and has to finish
 * before any of these interfaces is resolved from it.
 */
using Caliburn.Micro;
using Else.ViewModel.Interfaces;
using Else.ViewModel.ViewModels;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// Registriert die Screens (je Screen-Interface das ViewModel) im Container. Je Anfrage ein
    /// neues ViewModel, da Container-Screens dieselben Interfaces mehrfach anfordern.
    /// </summary>
    public static class ViewModelRegistrar
    {
        /// <summary>
        /// Adding a screen means adding its interface and view model type here; an interface not
        /// listed cannot be resolved from this container through these registrations.
        /// </summary>
        public static void RegisterViewModels(SimpleContainer container)
        {
            // vom Shell angezeigt
            container.PerRequest<IIntro, IntroViewModel>();
            container.PerRequest<IValidationResult, ValidationResultViewModel>();
            // Ue1 and Ue23 declarations have separate interfaces and view models, as do their
            // personal data pages below.
            container.PerRequest<IUe1Sicherheitserklaerung, Ue1SicherheitserklaerungViewModel>();
            container.PerRequest<IUe23Sicherheitserklaerung, Ue23SicherheitserklaerungViewModel>();
            container.PerRequest<IDienststellenAngaben, DienststellenAngabenViewModel>();
            container.PerRequest<IAuftragSicherheitserklaerung, AuftragSicherheitserklaerungViewModel>();
            container.PerRequest<IAuftragsdaten, AuftragsdatenViewModel>();
            container.PerRequest<IAuftragNachbericht, AuftragNachberichtViewModel>();
            container.PerRequest<IAnschreibenC1, AnschreibenC1ViewModel>();
            container.PerRequest<IAnschreibenC4, AnschreibenC4ViewModel>();

            // von den Container-Screens angefordert
            container.PerRequest<IPersonalienUe1, PersonalienUe1ViewModel>();
            // Two container screens asking for IPersonalienUe23 each get their own
            // PersonalienUe23ViewModel, so edits held in one view model are not seen in the other.
            container.PerRequest<IPersonalienUe23, PersonalienUe23ViewModel>();
            container.PerRequest<IPersonalienLebenspartner, PersonalienLebenspartnerViewModel>();
            container.PerRequest<IPersonalienEltern, PersonalienElternViewModel>();
            container.PerRequest<IWohnsitzDeutschland, WohnsitzDeutschlandViewModel>();
            container.PerRequest<IWohnsitzAusland, WohnsitzAuslandViewModel>();
            container.PerRequest<IWeiterePersonalien, WeiterePersonalienViewModel>();
            container.PerRequest<IAusbildung, AusbildungViewModel>();
            container.PerRequest<IMADInternetSozialeNetze, MADInternetSozialeNetzeViewModel>();
            container.PerRequest<IFinanzielleSituation, FinanzielleSituationViewModel>();
            container.PerRequest<IKontakteNachrichtendienste, KontakteNachrichtendiensteViewModel>();
            container.PerRequest<IBeziehungenInStaaten, BeziehungenInStaatenViewModel>();
            container.PerRequest<IBeziehungenKriminelleVereinigungen, BeziehungenKriminelleVereinigungenViewModel>();
            container.PerRequest<IBeziehungenVerfassungsfeindlicheOrganisationen, BeziehungenVerfassungsfeindlicheOrganisationenViewModel>();
            container.PerRequest<IAnhaengigeVerfahren, AnhaengigeVerfahrenViewModel>();
            container.PerRequest<ISonstiges, SonstigesViewModel>();
            container.PerRequest<IReferenzPerson, ReferenzPersonViewModel>();
            container.PerRequest<IErgaenzendeAngaben, ErgaenzendeAngabenViewModel>();
            container.PerRequest<IPersoenlichesGespraech, PersoenlichesGespraechViewModel>();
            container.PerRequest<IErreichbarkeit, ErreichbarkeitViewModel>();
            container.PerRequest<ITelefonEmailKontakt, TelefonEmailKontaktViewModel>();
            container.PerRequest<IMADErgaenzendeAngaben, MADErgaenzendeAngabenViewModel>();
            container.PerRequest<IAbgeschlosseneVerfahren, AbgeschlosseneVerfahrenViewModel>();
            container.PerRequest<IAuskunftspersonen, AuskunftspersonenViewModel>();
            // Both the plural and the singular Auskunftsperson interfaces are registered, each
            // with its own view model type.
            container.PerRequest<IAuskunftsperson, AuskunftspersonViewModel>();
            container.PerRequest<IGeschwister, GeschwisterViewModel>();
            container.PerRequest<IKinder, KinderViewModel>();
            // PerRequest instances are not kept by the container; their lifetime ends with whoever
            // holds them.
            container.PerRequest<IMADKontakteNachrichtendienste, MADKontakteNachrichtendiensteViewModel>();
        }
    }
}
