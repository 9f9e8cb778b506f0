/*
 * Defines the person data carried into an order from a security declaration: name and title, birth
 * date or personal ID, unit, end of service, personnel number, status, partner and MbP presence,
 * and photo data for both people. Some members are get-only and are provided by the
 * implementation.
 */
using Else.Base.ImageSelectHandler;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;

namespace Else.Model.Interfaces
{
    public interface IAuftragSicherheitserklaerungModel : IModel, ICopyProperties
    {
        #region Properties

        string Name { get; set; }

        string DoktorTitel { get; set; }

        /// <summary>
        /// Get-only, unlike Name and DoktorTitel, so it cannot be assigned directly.
        /// </summary>
        string NameKomplett { get; }

        string Vorname { get; set; }

        /// <summary>
        /// Get-only; it stands beside the settable GeburtsDatum and GeburtsDatumPKText.
        /// </summary>
        Types.BirthdayOrPersonId GeburtsdatumOderPersonenKennfiffer { get; }

        Date? GeburtsDatum { get; set; }
        string GeburtsDatumPKText { get; set; }

        string DienststelleAmtsbezeichnung { get; set; }

        YearMonth? DienstzeitEnde { get; set; }

        string Personalnummer { get; set; }

        MDLocalizedText Status { get; set; }

        bool FromSecurityDeclaration { get; }

        bool? PartnerVorhanden { get; set; }
        bool? MbPVorhanden { get; set; }

        /// <summary>
        /// There are separate image slots for the Bp and the Mbp.
        /// </summary>
        ImageData LichtbildDatenBp { get; set; }
        ImageData LichtbildDatenMbp { get; set; }
        #endregion
    }
}
