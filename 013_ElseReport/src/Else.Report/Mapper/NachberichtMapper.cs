/*
 * Fills the Nachbericht form (template C11.pdf) from an IDocumentModel. FillForm works through the
 * form from top to bottom: an optional cover sheet, the agency block, the subject's identity, the
 * check types, the change and update flags, the retention, destruction or hand-over of the
 * security file, and finally a free-text block. Most values go straight to SetField, while a few
 * fields are first assembled from several model values. In this mapper only the free text is
 * placed in Ueberschuss, and every barcode carries the fixed suffix "2".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Else.ResourceLib;
using Else.Base.Model;
using Else.Model;
using Else.Model.Report;
using Else.Model.Models;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Base.Types;
using Else.Base.Utils;

namespace Else.Report.Mapper
{
    class NachberichtMapper : FormMapper 
    {

        #region Konstruktor

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public NachberichtMapper(IModel model)
        {
            // Keeps the model for FillForm, which casts it to IDocumentModel, and registers the
            // formatters before any field is written.
            this.model = model;
            RegisterFormatter();
        }

        #endregion //Konstruktor

        #region Properties

        /// <summary>
        /// Passed along with every barcode value by SetBarcode below.
        /// </summary>
        private const string BARCODE_SUFFIX = "2";

        #endregion //Properties

        #region FormMapper Member

        /// <summary>
        /// isMAD is not used, and every mode maps onto the C11 template.
        /// </summary>
        public override string GetTemplate(Else.Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C11.pdf", mode);
        }

        public override void SetBarcode(string value)
        {
            SetBarcode(value, BARCODE_SUFFIX);
        }

        public override void FillForm()
        {
            var model = (this.model as IDocumentModel);

            // Deckblatt

            if (model.AuftragSicherheitserklaerung.FromSecurityDeclaration)
            {
                SetField(FieldID.DeckblattName, model.AuftragSicherheitserklaerung.Name);
                SetField(FieldID.DeckblattVorname, model.AuftragSicherheitserklaerung.Vorname);
                SetField(FieldID.DeckblattGeburtsdatumPK, model.AuftragSicherheitserklaerung.GeburtsDatumPKText);
                // The type and level text is derived for the Nachbericht mode from the SiBe check
                // type.
                SetField(FieldID.DeckblattUeArtHoehe, GetDeckblattArtHoehe(DeclarationModus.Nachbericht, model.Nachbericht.SiBeUeberpruefungsArt));
            }
            else
            {
                RemoveDeckblatt();
            }

            // Formulardaten
            SetField(FieldID.Dienststelle, model.DienststellenAngaben.DienststellenBezeichnung);
            // Postal code, town and date are passed as separate parts. A missing date becomes an
            // empty string, so Datum.Value is read only when it exists.
            SetField(FieldID.DienststelleOrtDatum, model.DienststellenAngaben.DienststellePLZ, model.DienststellenAngaben.DienststelleOrt, model.DienststellenAngaben.Datum.HasValue ? model.DienststellenAngaben.Datum.Value.ToShortString() : "");
            SetField(FieldID.Dienststellennummer, model.DienststellenAngaben.DienststellenNummerSiBe);
            SetField(FieldID.DienststelleObjectId, model.DienststellenAngaben.ObjektIdDesStrukturelements);
            // GetLines splits the street value, and its lines are joined with ", " so they fit
            // into the single street and postbox field.
            SetField(FieldID.DienststelleStrassePostfach, CSUtils.Join(", ", GetLines(model.DienststellenAngaben.DienststelleStrasse, true)));
            SetField(FieldID.DienststelleSiBe, model.DienststellenAngaben.DienststelleSiBe);
            SetField(FieldID.DienststelleKennzahlTel, model.DienststellenAngaben.DienststelleKennzahl, model.DienststellenAngaben.DienststelleTelefon);
            SetField(FieldID.DienststelleEmail, model.DienststellenAngaben.DienststelleLotusNotesBW);

            // MADStelle may be null; the null-conditional access then hands null to both fields
            // instead of throwing.
            var mad = model.Nachbericht.MADStelle;
            SetField(FieldID.MADStelle, mad?.Place);
            SetField(FieldID.MADOrt, mad?.Text);
            // The enum is turned into display text through the resource manager, with "" passed as
            // the fallback argument.
            SetField(FieldID.NachberichtZur,
                Else.ResourceLib.ResourceManager.GetEnumValueText<DeclarationCheckKind>(model.Nachbericht.BisherigeUeberpruefungsArt, ""));
            SetField(FieldID.EinstellungSUe, model.Nachbericht.EingeleiteteUeberpruefungEinstellen);

            // Angaben zur Betroffenen Person

            SetField(FieldID.BpNameVorname, model.AuftragSicherheitserklaerung.Name, model.AuftragSicherheitserklaerung.Vorname);

            // A valid identifier fills three separate fields; otherwise the raw birth date goes
            // into the date field alone.
            if (model.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.IsValid)
            {
                SetField(FieldID.BpPersonenkennzifferDatum, model.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
                SetField(FieldID.BpPersonenkennzifferZeichen, model.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
                SetField(FieldID.BpPersonenkennzifferRest, model.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
            }
            else
            {
                SetField(FieldID.BpPersonenkennzifferDatum, model.AuftragSicherheitserklaerung.GeburtsDatum);
            }

            SetField(FieldID.BpPersonalnmmer, model.AuftragSicherheitserklaerung.Personalnummer);

            SetField(FieldID.BpStatus, GetMDText(model.AuftragSicherheitserklaerung.Status));

            // Art der Sicherheitsüberprüfung

            SetField(FieldID.SicherheitsueberpruefungUe1, model.Nachbericht.SeTUe1);
            SetField(FieldID.SicherheitsueberpruefungUe2, model.Nachbericht.SeTUe2);
            SetField(FieldID.SicherheitsueberpruefungUe2Sab, model.Nachbericht.SeTUe2Sabo);
            SetField(FieldID.SicherheitsueberpruefungUe3, model.Nachbericht.SeTUe3);
            SetField(FieldID.SicherheitsueberpruefungUe3ie, model.Nachbericht.SeTUe3IE);

            // Sicherheitsempfindliche Tätigkeit

            SetField(FieldID.SicherheitsEmpfindlicheTaetigkeit, model.Nachbericht.TaetigkeitFreitext);
            // Underlines the whole free text, from index 0 to Length - 1, so a 12-character text
            // underlines positions 0 to 11. The empty check matters because an empty text would
            // give -1 as the end index.
            if (!string.IsNullOrEmpty(model.Nachbericht.TaetigkeitFreitext))
                UnderlineFieldText(GetField(FieldID.SicherheitsEmpfindlicheTaetigkeit.ToString()), 0, model.Nachbericht.TaetigkeitFreitext.Length - 1);

            SetField(FieldID.SicherVeraenderungen, model.Nachbericht.SicherheitserheblicheVeraenderungen);
            SetField(FieldID.SicherErkenntnisse, model.Nachbericht.SicherheitserheblicheErkenntnisse);

            SetField(FieldID.SicherEheschliessung, model.Nachbericht.Eheschliessung);
            SetField(FieldID.SicherScheidung, model.Nachbericht.Scheidung);

            // Änderung der persönlichen Daten

            SetField(FieldID.SicherAenderungen, model.Nachbericht.AenderungDerPersoenlichenDaten);

            // Aktualisierung der Sicherheitserklärung

            SetField(FieldID.Aktualisierung, model.Nachbericht.AktualisierungDerSicherheitserklaerung);
            SetField(FieldID.AktualisierungDatum, model.Nachbericht.DatumDerAktualisierungDerSicherheitserklaerung);
            SetField(FieldID.AktualisierungUeberpruefungsart, Else.ResourceLib.ResourceManager.GetEnumValueText<DeclarationCheckKind>(model.Nachbericht.SiBeUeberpruefungsArt, ""));
            SetField(FieldID.AktualisierungKeineVeraenderung, model.Nachbericht.AktualisierungErgabKeineVeraenderungen);
            SetField(FieldID.AktualisierungVeraenderung, model.Nachbericht.AktualisierungErgabBeigelegteVeraenderungen);

            // Only the first true flag in this chain is ticked: if both BeorderungUe and
            // DirektEinstUe are true, only the Beorderung box is set. Comparing with true also
            // treats null as not set.
            if (model.Nachbericht.SEinstUe == true)
                SetField(FieldID.AktualisierungUeMerkmalSoldateneinstellung, true);
            else if (model.Nachbericht.BeorderungUe == true)
                SetField(FieldID.AktualisierungUeMerkmalBeorderung, true);
            else if (model.Nachbericht.DirektEinstUe == true)
                SetField(FieldID.AktualisierungUeMerkmalDirekteinsteller, true);
            else if (model.Nachbericht.FunktionalerSaboSchutz == true)
                SetField(FieldID.AktualisierungUeMerkmalSabotageschutz, true);

            SetField(FieldID.AktualisierungBStU, model.Nachbericht.AnlageC15Beigefuegt);
            SetField(FieldID.AktualisierungZustimmungBp, model.Nachbericht.BetroffenePersonHatUeberpruefungZugestimmt);
            SetField(FieldID.AktualisierungZustimmungBpDatum, model.Nachbericht.DatumDerZustimmungDerBetroffenenPerson); // Datum
            SetField(FieldID.AktualisierungZustimmungMbP, model.Nachbericht.MbPHatZugestimmt);
            SetField(FieldID.AktualisierungZustimmungMbPDatum, model.Nachbericht.DatumDerMbPZustimmung); // Datum
            SetField(FieldID.AktualisierungEinverstaendnisMbP, model.Nachbericht.PartnerHatZugestimmt);
            SetField(FieldID.AktualisierungEinverstaendnisMbPDatum, model.Nachbericht.DatumDerPartnerZustimmung); // Datum

            // Angaben zur Ausübung einer sicherheitsempfindlichen Tätigkeit

            SetField(FieldID.SicherheitTaetigkeitNie, model.Nachbericht.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt);
            SetField(FieldID.SicherheitTaetigkeitNichtMehr, model.Nachbericht.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt);
            SetField(FieldID.SicherheitTaetigkeitDatum, model.Nachbericht.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit); // Datum

            // Weitere Aufbewahrung der Sicherheitsakte

            SetField(FieldID.AkteAufbew2817, model.Nachbericht.SicherheitsakteWirdWeiterAufbewahrt_2817);
            SetField(FieldID.AkteAufbew2817Taetigkeit, model.Nachbericht.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817);
            SetField(FieldID.AkteAufbew2817Zugestimmt, model.Nachbericht.BetroffenePersonHatSpeicherungZugestimmt_2817);
            SetField(FieldID.AkteAufbew2818, model.Nachbericht.SicherheitsakteWirdWeiterAufbewahrt_2818);
            SetField(FieldID.AkteAufbew2818Zugestimmt, model.Nachbericht.BetroffenePersonHatSpeicherungZugestimmt_2818);

            // Vernichtung der Sicherheitsakte

            SetField(FieldID.AkteVernichtet, model.Nachbericht.SicherheitsakteIstVernichtetWorden);
            SetPhraseEndField(FieldID.AkteVernichtetDatumBestaetigungLaenge, model.Nachbericht.DatumDerSicherheitsaktenVernichtung);

            SetField(FieldID.AkteAbgegeben, model.Nachbericht.SicherheitsakteIstAbgegebenWorden);
            SetField(FieldID.AkteAbgegebenDatum, model.Nachbericht.DatumDerSicherheitsaktenAbgabe); // Datum

            // Both parts default to empty strings, so SetPhraseEndField always gets three text
            // arguments; each part is filled only when its source value is present.
            var dstNr = "";
            var objId = "";

            if (!string.IsNullOrEmpty(model.Nachbericht.EmpfaengerDienststellenNummerSiBe))
            {
                // A recipient number of "1234" becomes the const_DstNr label, a colon, a space and
                // "1234"; the object id below is formatted the same way with const_ObjektID.
                dstNr = string.Format("{0}: {1}", Else.ResourceLib.Properties.Resources.const_DstNr, model.Nachbericht.EmpfaengerDienststellenNummerSiBe);
            }

            if (!string.IsNullOrEmpty(model.Nachbericht.EmpfaengerObjektIdDesStrukturelements))
            {
                objId = string.Format("{0}: {1}", Else.ResourceLib.Properties.Resources.const_ObjektID, model.Nachbericht.EmpfaengerObjektIdDesStrukturelements);
            }

            SetPhraseEndField(FieldID.AkteAbgegebenSiBe, model.Nachbericht.EmpfaengerDerSicherheitsakte, dstNr, objId);

            // Sonstige Angaben

            if (model.Nachbericht.SonstigeAngabenVorhanden == true || model.Nachbericht.TeilnahmeWaffenausbildung == true)
            {
                SetField(FieldID.SonstigesBeiblatt, true);
                StringBuilder sb = new StringBuilder();

                // The training text is placed on its own first line, followed by the other
                // details; with training alone, the text ends with a line break.
                if (model.Nachbericht.TeilnahmeWaffenausbildung == true)
                {
                    sb.AppendLine(model.Nachbericht.WaffenausbildungsText);
                }

                sb.Append(model.Nachbericht.SonstigeAngaben);

                // A true result from SetField replaces Ueberschuss with a new list holding one
                // UeberlaufItem with the full combined text; on false, this method leaves
                // Ueberschuss as it was.
                if (SetField(FieldID.SonstigeAngaben, sb.ToString()))
                {
                    // Ãœberschuss
                    Ueberschuss = new List<IReportListItem>();
                    Ueberschuss.Add(new UeberlaufItem(Else.ResourceLib.Properties.Resources.propname_Ue23SicherheitserklaerungModel_Sonstiges, sb.ToString()));
                }
            }
        }

        #endregion

    }
}
