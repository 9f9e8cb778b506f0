/*
 * Defines a letter model that holds the recipient's name and address, an activity, a check mode
 * and kind, and a group of nullable "Gefordert" flags that say which items the letter asks for.
 * Each bool? has three states: true, false, or no value. The interface declares no methods, so all
 * behaviour comes from the implementation and from IModel and ICopyProperties.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.Model.Models;

namespace Else.Model.Interfaces
{
    public interface IAnschreibenC1Model : IModel, ICopyProperties
    {
        #region Properties

        bool? AnlageSiErklGefordert { get; set; }
        bool? AnlageC15Gefordert { get; set; }
        string Name { get; set; }
        string Vorname { get; set; }
        string Strasse { get; set; }
        string Hausnummer { get; set; }
        string Ort { get; set; }
        string Postleitzahl { get; set; }
        bool? DerzeitigeNichtZukuenftigeTaetigkeit { get; set; }
        string Taetigkeit { get; set; }
        /// <summary>
        /// This member name is spelled with ü, so every reference to it must match that spelling
        /// exactly.
        /// </summary>
        DeclarationModus Ueberprüfungsmodus { get; set; }
        DeclarationCheckKind UeberpruefungsArt { get; set; }
        bool? ElseGefordert { get; set; }
        bool? AusfuellenGefordert { get; set; }
        bool? ElektronischesLichtbildGefordert { get; set; }
        bool? PassbilderGefordert { get; set; }
        bool? ReferenzpersonenGefordert { get; set; }
        bool? LebenspartnerDatenGefordert { get; set; }
        bool? LebenspartnerZustimmungGefordert { get; set; }
        bool? HinweisC15 { get; set; }

        #endregion

        #region Methods

        #endregion
    }
}
