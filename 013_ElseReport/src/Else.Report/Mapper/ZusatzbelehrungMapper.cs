/*
 * Fills the supplementary instruction PDF with the person's full name, first name and a combined
 * identifier and birth-date field. GetTemplate picks the MAD or the general template name pattern
 * by isMAD and passes it with the mode to the base GetTemplate. FillForm runs inside a try block,
 * so any exception, including a failed cast of the model, is logged as a warning instead of
 * propagating.
 */
using System;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.Interfaces;

namespace Else.Report.Mapper
{
	class ZusatzbelehrungMapper : FormMapper
	{
		public ZusatzbelehrungMapper( IModel model )
		{
			this.model = model;
			RegisterFormatter();
		}
		
		public override string GetTemplate( Model.Report.Mode mode, bool isMAD = false )
		{
			return isMAD ? GetTemplate( "Zusatzbelehrung_MAD_{0}.pdf", mode ) : GetTemplate( "Zusatzbelehrung_{0}.pdf", mode );
		}

		public override void SetBarcode( string value )
		{
		}
		
		public override void FillForm()
		{
		    try 
		    {
                var doc = (IDocumentModel) this.model;

                // Without an AuftragSicherheitserklaerung, a new SiBe document is created with
                // empty strings and the current time, and its section is used instead.
                var formular = doc.AuftragSicherheitserklaerung ?? doc.CreateSiBeDocument("", DateTime.Now, "").AuftragSicherheitserklaerung;
                if (formular != null)
                {
                    SetField(FieldID.ZusatzbelName, formular.NameKomplett);
                    SetField(FieldID.ZusatzbelRufname, formular.Vorname);

                    // An invalid identifier shows as "---". The birth date is formatted as
                    // dd.MM.yyyy, and the two parts are joined with " / ".
                    string zusatzbelPKGD = formular.GeburtsdatumOderPersonenKennfiffer.IsValid
                                                ? formular.GeburtsdatumOderPersonenKennfiffer.Text
                                                : "---";

                    string zusatzbelGeburtsdatum = FormMapper.DateToFormattedString((DateTime?) formular.GeburtsDatum, "dd.MM.yyyy", null);
                    SetField(FieldID.ZusatzbelPKGD, CSUtils.Join(" / ", new [] { zusatzbelPKGD, zusatzbelGeburtsdatum }));                    
                }
		    }		    
		    catch (Exception e)
		    {
		      logger.Warn( "Kein IAuftragSicherheitserklaerungModel fuer Zusatzbelehrung gefunden!", e);
		    }
		}
	}
}
