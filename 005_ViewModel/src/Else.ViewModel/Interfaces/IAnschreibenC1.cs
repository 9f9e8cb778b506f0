/*
 * Screen contract and IModelContainer with the name and address as strings, a run of bool? request
 * flags, the Taetigkeit text, two enum settings and a DocumentId; unlike IAnschreibenC4 it has
 * DerzeitigeNichtZukuenftigeTaetigkeit and the enums but no date.
 */
using Caliburn.Micro;
using Else.Model.Types;
using Else.ViewModel.Framework;

namespace Else.ViewModel.Interfaces 
{
    public interface IAnschreibenC1 : IScreen, IModelContainer
    {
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
        /// Ueberprüfungsmodus keeps its umlaut while UeberpruefungsArt below spells it out, so any
        /// string-based binding must match each name exactly.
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

        string DocumentId { get; set; }
    }
}
