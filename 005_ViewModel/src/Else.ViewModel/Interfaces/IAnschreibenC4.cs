/*
 * Screen contract and IModelContainer much like IAnschreibenC1, adding AnlageSiErkl with a
 * nullable Date and UeberpruefenGefordert, but without the enum settings.
 */
using Caliburn.Micro;
using Else.Base.Types;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces 
{
    public interface IAnschreibenC4 : IScreen, IModelContainer
    {
        bool? AnlageSiErkl { get; set; }
        /// <summary>
        /// Nullable Else.Base.Types Date rather than DateTime; it sits next to AnlageSiErkl, whose
        /// bool? can also be null.
        /// </summary>
        Date? DatumAnlageSiErkl { get; set; }
        bool? AnlageSiErklGefordert { get; set; }
        bool? AnlageC15Gefordert { get; set; }
        string Name { get; set; }
        string Vorname { get; set; }
        string Strasse { get; set; }
        string Hausnummer { get; set; }
        string Ort { get; set; }
        string Postleitzahl { get; set; }
        string Taetigkeit { get; set; }
        bool? ElseGefordert { get; set; }
        bool? AusfuellenGefordert { get; set; }
        bool? UeberpruefenGefordert { get; set; }
        bool? HinweisC15 { get; set; }
        string DocumentId { get; set; }
    }
}
