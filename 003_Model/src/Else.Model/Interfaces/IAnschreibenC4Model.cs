/*
 * Defines a second letter model, close in shape to the C1 letter: recipient address, activity, and
 * nullable flags for what is requested. It also adds a dated SiErkl attachment entry and an
 * UeberpruefenGefordert flag in place of the C1 check mode and kind.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;

namespace Else.Model.Interfaces
{
    public interface IAnschreibenC4Model : IModel, ICopyProperties
    {
        #region Properties

        bool? AnlageSiErkl { get; set; }
        /// <summary>
        /// Nullable, so the date can stay unset whatever AnlageSiErkl holds.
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

        #endregion

        #region Methods

        #endregion
    }
}
