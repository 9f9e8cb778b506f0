/*
 * Fills the C5 order PDF from an IDocumentModel, taking person data from
 * AuftragSicherheitserklaerung and order data from Auftragsdaten. FillForm runs top-down. It
 * resets the Ueberschuss list, then fills or removes the cover sheet. Next it writes the office
 * block, photo and identity data and ticks the check mode and kind boxes. Finally it builds one
 * text line from the first matching order flag. When that branch applies and SetField returns true
 * for the SiBe office text, the heading and text are also kept in Ueberschuss. Barcodes go through
 * the base implementation with a fixed suffix.
 */
using System;
using System.Collections.Generic;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Report.Utils;
using Else.ResourceLib.Properties;

namespace Else.Report.Mapper
{
	class AuftragMapper : FormMapper
	{
		/// <summary>
		/// Passed with every barcode value to the base SetBarcode overload.
		/// </summary>
		private const string BARCODE_SUFFIX = "2";
		
		public AuftragMapper( IModel model )
		{
			this.model = model;
			RegisterFormatter();
		}
		
		/// <summary>
		/// isMAD has no effect; the template is C5.pdf for every mode.
		/// </summary>
		public override string GetTemplate( Model.Report.Mode mode, bool isMAD = false )
		{
            return GetTemplate("C5.pdf", mode);
		}

		public override void SetBarcode( string value )
		{
		    SetBarcode( value, BARCODE_SUFFIX );
		}
		
		public override void FillForm()
		{
			var doc = (IDocumentModel) this.model;

			// A fresh list on each call, so items from an earlier FillForm do not carry over; it
			// is only added to in the SiBe office branch below.
			Ueberschuss = new List<IReportListItem>();
			
			// Auf Deckblatt einfügen
			if (doc.AuftragSicherheitserklaerung.FromSecurityDeclaration)
			{
			    // Cover sheet fields are filled only when the order came from a security
			    // declaration; otherwise the cover sheet is removed from the form.
			    SetField(FieldID.DeckblattName, doc.AuftragSicherheitserklaerung.Name);
			    SetField(FieldID.DeckblattVorname, doc.AuftragSicherheitserklaerung.Vorname);
			    SetField(FieldID.DeckblattGeburtsdatumPK, doc.AuftragSicherheitserklaerung.GeburtsDatumPKText);
			    // The cover-sheet type and level text is derived from the check mode together with
			    // the SiBe report check kind.
			    SetField(FieldID.DeckblattUeArtHoehe, FormMapper.GetDeckblattArtHoehe(
							doc.Auftragsdaten.UeberpruefungsModus,
							doc.Auftragsdaten.SiBeReportUeberpruefungsArt));
            } else {
				RemoveDeckblatt();
			}
			
			SetField(FieldID.Dienststelle, doc.DienststellenAngaben.DienststellenBezeichnung);
			SetField(FieldID.DienststellePLZOrtDatum, doc.DienststellenAngaben.DienststellePLZ, doc.DienststellenAngaben.DienststelleOrt, doc.DienststellenAngaben.Datum.HasValue ? doc.DienststellenAngaben.Datum.Value.ToShortString() : "");
            SetField(FieldID.Dienststellennummer, doc.DienststellenAngaben.DienststellenNummerSiBe);
            SetField(FieldID.DienststelleObjectId, doc.DienststellenAngaben.ObjektIdDesStrukturelements);
		    SetField(FieldID.DienststelleStrassePostfach, CSUtils.Join(", ", FormMapper.GetLines(doc.DienststellenAngaben.DienststelleStrasse, true)));
		    SetField(FieldID.DienststelleSiBe, doc.DienststellenAngaben.DienststelleSiBe);
		    SetField(FieldID.DienststelleKennzahlTel, doc.DienststellenAngaben.DienststelleKennzahl, doc.DienststellenAngaben.DienststelleTelefon);
		    SetField(FieldID.DienststelleEmail, doc.DienststellenAngaben.DienststelleLotusNotesBW);
					
			var mad = doc.Auftragsdaten.MADStelle;
			// With no MAD office, null-conditional access passes null to both fields instead of
			// throwing.
			SetField(FieldID.MADStelle, mad?.Place);
			SetField(FieldID.MADOrt, mad?.Text );
            // Each photo box is ticked by equality, separately for Bp and for Mbp; any other
            // PhotoKind leaves both boxes of that pair empty.
            SetField(FieldID.ElektronischesLichtbild, doc.Auftragsdaten.LichtbildArtBp == PhotoKind.ElectronicalPhoto);
            SetField(FieldID.PhysikalischesLichtbild, doc.Auftragsdaten.LichtbildArtBp == PhotoKind.PhysicalPhoto);
            SetField(FieldID.ElektronischesLichtbildMbp, doc.Auftragsdaten.LichtbildArtMbp == PhotoKind.ElectronicalPhoto);
            SetField(FieldID.PhysikalischesLichtbildMbp, doc.Auftragsdaten.LichtbildArtMbp == PhotoKind.PhysicalPhoto);
			
			SetField(FieldID.FormularC15, doc.Auftragsdaten.AnlageC15Vorhanden);
			
			SetField(FieldID.BpNameVorname, doc.AuftragSicherheitserklaerung.Name, doc.AuftragSicherheitserklaerung.Vorname);
			// A valid identifier is split over three fields (PIdDateString, PIdRest1, PIdRest2);
			// only when it is not valid is the plain birth date written instead.
			if (doc.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.IsValid)
			{
			    SetField(FieldID.BpPersonenkennzifferDatum, doc.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
			    SetField(FieldID.BpPersonenkennzifferZeichen, doc.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
			    SetField(FieldID.BpPersonenkennzifferRest, doc.AuftragSicherheitserklaerung.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
			}
			else
			{
			    SetField(FieldID.BpGeburtsdatum, doc.AuftragSicherheitserklaerung.GeburtsDatum.HasValue ? (DateTime?) doc.AuftragSicherheitserklaerung.GeburtsDatum : null);
			}
            SetField(FieldID.BpPersonalnmmer, doc.AuftragSicherheitserklaerung.Personalnummer);
			SetField(FieldID.BpDienstgrad, doc.AuftragSicherheitserklaerung.DienststelleAmtsbezeichnung);
			SetField(FieldID.BpDZE, doc.AuftragSicherheitserklaerung.DienstzeitEnde);
			// Status is written as the text returned by GetMDText, not as the raw value.
			SetField(FieldID.BpStatus, GetMDText(doc.AuftragSicherheitserklaerung.Status));
			
			SetField(FieldID.Sicherheitsueberpruefung, DeclarationModus.First.Equals( doc.Auftragsdaten.UeberpruefungsModus ));
			SetField(FieldID.WdhUeberpruefung, DeclarationModus.Repeated.Equals( doc.Auftragsdaten.UeberpruefungsModus ));
			// At most one of the three repetition boxes is ticked, chosen by the WiederholungsArt
			// value.
			SetField(FieldID.WdhGemaess2702, RepeatedNumber.Nr_2702.Equals( doc.Auftragsdaten.WiederholungsArt ));
			SetField(FieldID.WdhGemaess2703, RepeatedNumber.Nr_2703.Equals( doc.Auftragsdaten.WiederholungsArt ));
			SetField(FieldID.WdhGemaess2709, RepeatedNumber.Nr_2709.Equals( doc.Auftragsdaten.WiederholungsArt ));
			
			SetField(FieldID.SicherheitsueberpruefungUe1, DeclarationCheckKind.Ue1.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			// The Ue2 box is ticked for Ue2, Ue2Erg and Ue2Sabotage, Ue2VS only for the first two
			// and Ue2Sab only for sabotage, so a sabotage check ticks both Ue2 and Ue2Sab.
			SetField(FieldID.SicherheitsueberpruefungUe2, DeclarationCheckKind.Ue2.Equals( doc.Auftragsdaten.UeberpruefungsArt ) ||
			                                              DeclarationCheckKind.Ue2Erg.Equals( doc.Auftragsdaten.UeberpruefungsArt ) ||
			                                              DeclarationCheckKind.Ue2Sabotage.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			SetField(FieldID.SicherheitsueberpruefungUe2VS, DeclarationCheckKind.Ue2.Equals( doc.Auftragsdaten.UeberpruefungsArt ) ||
			                                              DeclarationCheckKind.Ue2Erg.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			SetField(FieldID.SicherheitsueberpruefungUe2Sab, DeclarationCheckKind.Ue2Sabotage.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			
			// Ue3 and Ue3Erg share one box; Ue3IE has its own.
			SetField(FieldID.SicherheitsueberpruefungUe3, DeclarationCheckKind.Ue3.Equals( doc.Auftragsdaten.UeberpruefungsArt ) ||
			                                              DeclarationCheckKind.Ue3Erg.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			SetField(FieldID.SicherheitsueberpruefungUe3ie, DeclarationCheckKind.Ue3IE.Equals( doc.Auftragsdaten.UeberpruefungsArt ));
			
			SetField(FieldID.SicherheitsempfTaetigkeit, GetMDText(doc.Auftragsdaten.Taetigkeitsbezeichnung));
			
			// Only the first true flag in the order SEinstUe, BeorderungUe, DirektEinstUe,
			// FunktionalerSaboSchutz is used; GetValueOrDefault treats a null flag as false, and
			// found records whether any branch ran.
			var textLine = string.Empty;
			var found = false;
			if (doc.Auftragsdaten.SEinstUe.GetValueOrDefault())
			{
				// The text is the resource label, a colon and the short-formatted start date.
				var dateString = Formatter.Instance.Format( (DateTime?) doc.Auftragsdaten.EinstellungsterminDienstantritt, Formatter.FormatKind.Short );
				textLine = string.Format( "{0}: {1}", Resources.const_Paragraph37Abs3_SEinstUeIsTrue, dateString );
				SetField(FieldID.UeMerkmalSoldateneinstellung, true);
				found = true;
			}
			else if (doc.Auftragsdaten.BeorderungUe.GetValueOrDefault())
			{
				var von = Formatter.Instance.Format( (DateTime?) doc.Auftragsdaten.BeorderungAntritt, Formatter.FormatKind.Short );
				var bis = Formatter.Instance.Format( (DateTime?) doc.Auftragsdaten.BeorderungEnde, Formatter.FormatKind.Short );
				
				// A missing start or end date is shown as eight underscores; a known start with no
				// end gives "label: start - ________".
				textLine = string.Format( "{0}: {1} - {2}", Resources.const_Paragraph3a_BeoHUeIsTrue, string.IsNullOrEmpty( von ) ? "________" : von, string.IsNullOrEmpty( bis ) ? "________" : bis );
				SetField(FieldID.UeMerkmalBeorderung, true);
				found = true;
			}
			else if (doc.Auftragsdaten.DirektEinstUe.GetValueOrDefault())
			{
				var dateString = Formatter.Instance.Format( (DateTime?) doc.Auftragsdaten.DirektEinstellungsterminDienstantritt, Formatter.FormatKind.Short );
				textLine = string.Format( "{0}: {1}", Resources.const_Paragraph3a_DEinstUeIsTrue, dateString );
				SetField(FieldID.UeMerkmalDirekteinsteller, true);
				found = true;
			}
			else if (doc.Auftragsdaten.FunktionalerSaboSchutz.GetValueOrDefault())
			{
				textLine = Resources.const_FunktionalerSabotageschutz;
				SetField(FieldID.UeMerkmalSabotageschutz, true);
				found = true;
			}

			// Without a matching flag, the text line, the SiBe heading and the SiBe office fields
			// are left untouched.
			if (found)
			{
				SetField(FieldID.Soldateneinstellungsueberpruefung, textLine );
			    SetField(FieldID.SiBeDienststelleTitel, doc.Auftragsdaten.SiBeDienststelleUeberschrift);
				// When SetField returns true for the SiBe office text, the heading and text are
				// added together to Ueberschuss as an UeberlaufItem.
				if( SetField(FieldID.SiBeDienststelle, doc.Auftragsdaten.SiBeDienststelle) )
				{
					Ueberschuss.Add( new UeberlaufItem( doc.Auftragsdaten.SiBeDienststelleUeberschrift, doc.Auftragsdaten.SiBeDienststelle ) );
				}
			}
			
			SetField(FieldID.Taetigkeitsbeschreibung, doc.Auftragsdaten.TaetigkeitFreitext);
			
			// Each consent is a checkbox plus a date; the conditional passes a null DateTime? when
			// no date is recorded.
			SetField(FieldID.ZustimmungBp, doc.Auftragsdaten.BPHatZugestimmt);
			SetField(FieldID.ZustimmungBpDatum, doc.Auftragsdaten.DatumDerBpZustimmung.HasValue ? (DateTime?) doc.Auftragsdaten.DatumDerBpZustimmung : null);
			
			SetField(FieldID.ZustimmungMbP, doc.Auftragsdaten.MbPHatZugestimmt);
			SetField(FieldID.ZustimmungMbPDatum, doc.Auftragsdaten.DatumDerMbPZustimmung.HasValue ? (DateTime?) doc.Auftragsdaten.DatumDerMbPZustimmung : null);
			
			SetField(FieldID.EinverstaendnisMbP, doc.Auftragsdaten.PartnerHatZugestimmt);
			SetField(FieldID.EinverstaendnisMbPDatum, doc.Auftragsdaten.DatumDerPartnerZustimmung.HasValue ? (DateTime?) doc.Auftragsdaten.DatumDerPartnerZustimmung : null);
			
			SetField(FieldID.Mitteilung, doc.Auftragsdaten.VorlaeufigesErgebnisGewuenscht);
			SetField(FieldID.ZustaendigeDienststelle, doc.Auftragsdaten.PersonalBearbeitendeStelle);
		}
	}
}
