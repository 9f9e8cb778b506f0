/*
 * Fills the C4 PDF form from an IDocumentModel. The constructor keeps the model and registers
 * formatters. GetTemplate and the two Hinweise methods return fixed PDF names for a report mode.
 * FillForm copies the office block and the AnschreibenC4 section into form fields through the base
 * SetField overloads. The model is cast only inside FillForm, so a model that is not an
 * IDocumentModel fails there with InvalidCastException, and barcodes are ignored.
 */
using System;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Report.Utils;

namespace Else.Report.Mapper
{
	class AnschreibenAktualisierungMapper : FormMapper
	{
		public AnschreibenAktualisierungMapper( IModel model )
		{
			this.model = model;
			RegisterFormatter();
		}

		/// <summary>
		/// isMAD has no effect here; every mode gets C4.pdf.
		/// </summary>
		public override string GetTemplate( Model.Report.Mode mode, bool isMAD = false )
		{
			return GetTemplate( "C4.pdf", mode );
		}

		public string GetTemplateHinweiseBDSG( Model.Report.Mode mode )
		{
			return GetTemplate( "AnlageC4HinweiseBDSG.pdf", mode );
		}

		public string GetTemplateHinweiseSÜfinal( Model.Report.Mode mode )
		{
			return GetTemplate( "AnlageC4HinweiseSÜfinal.pdf", mode );
		}

		public override void SetBarcode( string value )
		{			
		}
		public override void FillForm()
		{
			var doc = (Else.Model.Interfaces.IDocumentModel) this.model;
			SetField( FieldID.Dienststelle, doc.DienststellenAngaben.DienststellenBezeichnung );
			// Postcode, town and the office date share one field; a missing date is passed as an
			// empty string.
			SetField( FieldID.DienststellePLZOrtDatum, doc.DienststellenAngaben.DienststellePLZ, doc.DienststellenAngaben.DienststelleOrt, doc.DienststellenAngaben.Datum.HasValue ? doc.DienststellenAngaben.Datum.Value.ToShortString() : "" );            
		    // The lines GetLines returns for the street value are joined with ", ", so the field
		    // holds a single line.
		    SetField( FieldID.DienststelleStrassePostfach, CSUtils.Join(", ", FormMapper.GetLines(doc.DienststellenAngaben.DienststelleStrasse, true)));            
		    SetField( FieldID.DienststelleSiBe, doc.DienststellenAngaben.DienststelleSiBe );
		    SetField( FieldID.DienststelleKennzahlTel, doc.DienststellenAngaben.DienststelleKennzahl, doc.DienststellenAngaben.DienststelleTelefon );
		    SetField( FieldID.DienststelleEmail, doc.DienststellenAngaben.DienststelleLotusNotesBW );
		    // Builds a three-line address block (first name with name, street with house number,
		    // postcode with town) separated by newline characters.
		    SetField( FieldID.PersonAnredeKopf, CSUtils.Join("\n", new [] {doc.AnschreibenC4.Vorname + " " + doc.AnschreibenC4.Name ,
				       														doc.AnschreibenC4.Strasse + " " + doc.AnschreibenC4.Hausnummer ,
				       														doc.AnschreibenC4.Postleitzahl + " " + doc.AnschreibenC4.Ort}	));
		    
		    SetField( FieldID.AnlageSiErkl, doc.AnschreibenC4.AnlageSiErkl );
            // The conditional has type DateTime?, so the nullable-date overload of SetField
            // receives null when no date is set.
            SetField( FieldID.AnlageSiErklDatum, doc.AnschreibenC4.DatumAnlageSiErkl.HasValue ?  (DateTime?) doc.AnschreibenC4.DatumAnlageSiErkl : null);
		    SetField( FieldID.AnlageSiErklGefordert, doc.AnschreibenC4.AnlageSiErklGefordert );
		    SetField( FieldID.TaetigkeitDDR, doc.AnschreibenC4.AnlageC15Gefordert );
			SetField( FieldID.PersonAnrede, doc.AnschreibenC4.Vorname + " " + doc.AnschreibenC4.Name );
		    SetField( FieldID.TaetigkeitAls, doc.AnschreibenC4.Taetigkeit );

		    SetField( FieldID.CheckElseGefordert, doc.AnschreibenC4.ElseGefordert );
		    SetField( FieldID.CheckSicherheitserklaerung, doc.AnschreibenC4.AusfuellenGefordert );
		    SetField( FieldID.CheckAktualisierungSicherheitserklaerung, doc.AnschreibenC4.UeberpruefenGefordert );
		    SetField( FieldID.CheckDDR, doc.AnschreibenC4.HinweisC15 );
		}
	}
}
