/*
 * Holds details of the service post filling in a form: contact data, address, security officer,
 * post number, a MAD place and a date that defaults to the day of creation. GetAuftragsMADStelle
 * chooses which MAD place applies by first asking the surrounding document for its order data,
 * then for its follow-up report, and only then using this model's own MADStelle.
 */
#region Using Directives

using System.ComponentModel;
using DisplayNameAttribute = Else.Base.Model.DisplayNameAttribute;

using Else.Base.Utils;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Model.MasterData;

#endregion

namespace Else.Model.Models
{
    [ViewModel]
    public class DienststellenAngabenModel : ModelBase, IDienststellenAngabenModel
    {
        #region Constructors

        public DienststellenAngabenModel() : base()
        {
            // Each new instance starts with today's date; the property is excluded from the view
            // model but can still be overwritten.
            Datum = Date.Today;
        }

        #endregion

        #region Properties

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleLotusNotesBW")]
        public string DienststelleLotusNotesBW { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleTelefon")]
        public string DienststelleTelefon { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleKennzahl")]
        public string DienststelleKennzahl { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleStrasse")]
        public string DienststelleStrasse { get; set; }

        public string DienststelleLeitzahlAlt { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleOrt")]
        public string DienststelleOrt { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststellePLZ")]
        public string DienststellePLZ { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststelleSiBe")]
        public string DienststelleSiBe { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststellenBezeichnung")]
        public string DienststellenBezeichnung { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_DienststellenNummerSiBe")]
        public string DienststellenNummerSiBe { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_MADStelle")]
        public MDMADPlace MADStelle { get; set; }

        /// <summary>
        /// Resolves the MAD place from the enclosing document rather than from this model, so the
        /// order data or follow-up report take precedence over MADStelle.
        /// </summary>
        public MDMADPlace GetAuftragsMADStelle()
        {
            var auftragsdatenModel = DocumentModel.GetDocumentProperty(this, m => m.Auftragsdaten);

            // The check is on the model, not its MADStelle: if Auftragsdaten exists but has no MAD
            // place, null is returned and neither Nachbericht nor the local value is consulted.
            if (auftragsdatenModel != null)
            {
                return auftragsdatenModel.MADStelle;
            }

            // Reached only when the document has no Auftragsdaten; the same presence rule applies
            // to Nachbericht.
            var nachberichtModel = DocumentModel.GetDocumentProperty(this, m => m.Nachbericht);

            if (nachberichtModel != null)
            {
                return nachberichtModel.MADStelle;
            }

            // Fallback when the document has neither Auftragsdaten nor Nachbericht.
            return MADStelle;
        }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_Datum")]
        [ViewModelProperty(Ignore = true)]
        public Date? Datum { get; set; }

        [DisplayName(ResourceKey = "propname_DienststellenAngabenModel_ObjektIdDesStrukturelements")]
        public string ObjektIdDesStrukturelements { get; set; }

        #endregion
    }
}
