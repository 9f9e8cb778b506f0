using Else.Base.Model;

namespace Else.Report.Mapper
{
    /// <summary>
    /// Mapping von Infos für das Ergänzungsblatt Ue2sab
    /// </summary>
    public class Ue2SabMapper : FormMapper
    {
        /// <summary>
        /// Suffix für Barcode-ID.
        /// </summary>
        private const string BARCODE_SUFFIX = "1";

        #region Felder:


        #region Länge der einzelnen Posten pro Bericht

        private const int LAENGE_WOHNSITZE_DEU = 5;
        private const int LAENGE_WOHNSITZE_AUSLAND = 4;
        private const int LAENGE_AUSBILDUNG = 8;
        private const int LAENGE_REISEN = 4;
        private const int LAENGE_UEBERPRUEFUNGEN = 2;
        private const int LAENGE_ERGAENZENDEANGABEN = 8;

        #endregion
        #endregion

        #region Konstruktor
        public Ue2SabMapper(Else.Base.Model.IModel model)
        {
            this.model = model;

            RegisterFormatter();
        }
        #endregion

        #region Mapping-Methoden

        #region GetTemplate:
        public override string GetTemplate(Else.Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C2a_Ue2_Sab_{0}.pdf", mode);
        }

        public override void SetBarcode(string value)
        {
            SetBarcode(value, BARCODE_SUFFIX);
        }
        #endregion

        #endregion
    }
}
