/*
 * Fills the C1 PDF form from an IDocumentModel using the AnschreibenC1 section. It follows the
 * same pattern as the C4 mapper but sets more checkboxes. GetTemplate returns C1.pdf whatever
 * isMAD is, and the Hinweise methods return the two C1 annex templates. FillForm writes the office
 * block first, then the addressee, then derives checkbox states from the check mode, the check
 * kind and the requested enclosures. No barcode is written.
 */
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Report.Utils;

namespace Else.Report.Mapper
{
	class AnschreibenMapper : FormMapper
	{
		public AnschreibenMapper( IModel model )
		{
			this.model = model;
			RegisterFormatter();
		}

		public override string GetTemplate( Model.Report.Mode mode, bool isMAD = false )
		{
			return GetTemplate( "C1.pdf", mode );
		}

		public string GetTemplateHinweiseBDSG( Model.Report.Mode mode )
		{
			return GetTemplate("AnlageC1HinweiseBDSG.pdf", mode );
		}

		public string GetTemplateHinweiseSÜfinal( Model.Report.Mode mode )
		{
			return GetTemplate("AnlageC1HinweiseSÜfinal.pdf", mode );
		}

		public override void SetBarcode( string value )
		{			
		}
		public override void FillForm()
		{
			var doc = (Else.Model.Interfaces.IDocumentModel) this.model;
			SetField( FieldID.Dienststelle, doc.DienststellenAngaben.DienststellenBezeichnung );
			// An absent office date becomes an empty string in the combined postcode, town and
			// date field.
			SetField( FieldID.DienststellePLZOrtDatum, doc.DienststellenAngaben.DienststellePLZ, doc.DienststellenAngaben.DienststelleOrt, doc.DienststellenAngaben.Datum.HasValue ? doc.DienststellenAngaben.Datum.Value.ToShortString() : "" );            
		    SetField( FieldID.DienststelleStrassePostfach, CSUtils.Join(", ", FormMapper.GetLines(doc.DienststellenAngaben.DienststelleStrasse, true)));            
		    SetField( FieldID.DienststelleSiBe, doc.DienststellenAngaben.DienststelleSiBe );
		    SetField( FieldID.DienststelleKennzahlTel, doc.DienststellenAngaben.DienststelleKennzahl, doc.DienststellenAngaben.DienststelleTelefon );
		    SetField( FieldID.DienststelleEmail, doc.DienststellenAngaben.DienststelleLotusNotesBW );
		    // Each of the three address lines joins two values with a space, so an empty house
		    // number or town still leaves a trailing space on its line.
		    SetField( FieldID.PersonAnredeKopf, CSUtils.Join("\n", new [] {doc.AnschreibenC1.Vorname + " " + doc.AnschreibenC1.Name ,
				       														doc.AnschreibenC1.Strasse + " " + doc.AnschreibenC1.Hausnummer ,
				       														doc.AnschreibenC1.Postleitzahl + " " + doc.AnschreibenC1.Ort}	));
		    
		    SetField( FieldID.AnlageSiErklGefordert, doc.AnschreibenC1.AnlageSiErklGefordert );
		    SetField( FieldID.TaetigkeitDDR, doc.AnschreibenC1.AnlageC15Gefordert );
			SetField( FieldID.PersonAnrede, doc.AnschreibenC1.Vorname + " " + doc.AnschreibenC1.Name );
		    // The two boxes take opposite values of one flag, so exactly one is ticked: true ticks
		    // DerzeitigeTaetigkeit, false ticks ZukuenftigeTaetigkeit.
		    SetField( FieldID.ZukuenftigeTaetigkeit, !doc.AnschreibenC1.DerzeitigeNichtZukuenftigeTaetigkeit);
		    SetField( FieldID.DerzeitigeTaetigkeit, doc.AnschreibenC1.DerzeitigeNichtZukuenftigeTaetigkeit);
		    SetField( FieldID.TaetigkeitAls, doc.AnschreibenC1.Taetigkeit );
		    
		    // At most one of the two boxes is ticked; a mode other than First or Repeated leaves
		    // both empty.
		    SetField( FieldID.SUeberpruefung,  doc.AnschreibenC1.Ueberprüfungsmodus  == Else.Model.Types.DeclarationModus.First  );
		    SetField( FieldID.WUeberpruefung,  doc.AnschreibenC1.Ueberprüfungsmodus  == Else.Model.Types.DeclarationModus.Repeated );
		    // Equals is called on the enum constant with the property as argument, so a null
		    // property gives false and leaves the box empty.
		    SetField( FieldID.SicherheitsueberpruefungUe1,  Else.Model.Types.DeclarationCheckKind.Ue1.Equals( doc.AnschreibenC1.UeberpruefungsArt ) );

		    // The Ue2 box covers both Ue2 and Ue2Erg, while Ue2Sabotage ticks only its own box
		    // below, so a sabotage check does not tick Ue2 on this form.
		    SetField( FieldID.SicherheitsueberpruefungUe2,  Else.Model.Types.DeclarationCheckKind.Ue2Erg.Equals( doc.AnschreibenC1.UeberpruefungsArt )
		    										     || Else.Model.Types.DeclarationCheckKind.Ue2.Equals( doc.AnschreibenC1.UeberpruefungsArt ) );

		    SetField( FieldID.SicherheitsueberpruefungUe2Sab,  Else.Model.Types.DeclarationCheckKind.Ue2Sabotage.Equals( doc.AnschreibenC1.UeberpruefungsArt ) );

		    // Only Ue3 ticks this box; Ue3IE has a separate box.
		    SetField( FieldID.SicherheitsueberpruefungUe3,  Else.Model.Types.DeclarationCheckKind.Ue3.Equals( doc.AnschreibenC1.UeberpruefungsArt ) );

		    SetField( FieldID.SicherheitsueberpruefungUe3ie,  Else.Model.Types.DeclarationCheckKind.Ue3IE.Equals( doc.AnschreibenC1.UeberpruefungsArt ) );

		    
		    // Enclosure checkboxes, each copied directly from one requested flag of AnschreibenC1.
		    SetField( FieldID.CheckElseGefordert, doc.AnschreibenC1.ElseGefordert );
		    SetField( FieldID.CheckSicherheitserklaerung, doc.AnschreibenC1.AusfuellenGefordert );
		    SetField( FieldID.CheckElektronischesLichtbild, doc.AnschreibenC1.ElektronischesLichtbildGefordert );
		    SetField( FieldID.CheckPassbilder, doc.AnschreibenC1.PassbilderGefordert );
		    SetField( FieldID.CheckReferenzpersonen, doc.AnschreibenC1.ReferenzpersonenGefordert );
		    SetField( FieldID.CheckMbPAngaben, doc.AnschreibenC1.LebenspartnerDatenGefordert );
		    SetField( FieldID.CheckMbPZustimmung, doc.AnschreibenC1.LebenspartnerZustimmungGefordert );
		    SetField( FieldID.CheckDDR, doc.AnschreibenC1.HinweisC15 );
		}
	}
}
