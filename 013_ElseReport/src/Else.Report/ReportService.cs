/*
 * Builds one PDF from a document model by filling form templates and appending their pages in a
 * fixed order. The order is: the Ue1, Ue2Sab or Ue23 declaration, the optional MAD form,
 * Zusatzbelehrung, the BStU forms for both persons, then Auftrag, Nachbericht, and the C1 and C4
 * Anschreiben with their notice pages. Every form goes through AddForm, which loads the template,
 * lets a mapper fill it and set the barcode, copies its pages, and appends continuation pages for
 * entries that did not fit. GetTemplatePath returns blank template paths by creating mappers
 * without a model.
 */
using System.ComponentModel.Composition;
using System.IO;
using Else.Base.Report;
using Else.Model.Interfaces;
using Else.Model.Report;
using Else.Model.Types;
using Else.Report.Mapper;
using File = org.pdfclown.files.File;

namespace Else.Report
{
    /// <summary>
    /// Druckt ein Dokument (Sicherheitserklaerung oder Auftrag) in die PDF-Formularvorlagen und fuegt alle Formulare zu einem PDF zusammen
    /// </summary>
    [Export(typeof(IReport))]
    public class ReportService : IModelReport
    {
        public Stream CreateReport(IDocumentModel docModel)
        {
            // The single-argument overload always produces the filled, final report.
            return CreateReport(docModel, Mode.Final);
        }

        /// <summary>
        /// Erstellt das PDF; Mode.Empty liefert die leeren Vorlagen
        /// </summary>
        public Stream CreateReport(IDocumentModel docModel, Mode mode)
        {
            // The empty pdfclown file collects the pages of every form in the order they are
            // added.
            var report = new File();
            var barcode = docModel.VorgangsInformationen?.Barcode;
            var ue23 = docModel.Ue23Sicherheitserklaerung;

            // Ue1 takes priority: when both declarations are set, only Ue1Mapper runs, while Ue23
            // alone still decides whether the MAD form follows.
            if (docModel.Ue1Sicherheitserklaerung != null || ue23 != null)
            {
                if (docModel.Ue1Sicherheitserklaerung != null)
                {
                    AddForm(report, docModel, new Ue1Mapper(docModel.Ue1Sicherheitserklaerung), mode, barcode, TemplateKind.AnhangSichErkl);
                }
                else if (ue23.CheckKind == DeclarationCheckKind.Ue2Sabotage)
                {
                    // ue23 cannot be null here, because Ue1 is null and the outer condition
                    // required one of the two.
                    AddForm(report, docModel, new Ue2SabMapper(ue23), mode, barcode, TemplateKind.AnhangSichErkl);
                }
                else
                {
                    AddForm(report, docModel, new Ue23Mapper(ue23), mode, barcode, TemplateKind.AnhangSichErkl);
                }

                // When Ue1 is set and Ue23 is null, the null-conditional access yields false and
                // no MAD form is added.
                bool isMAD = ue23?.ErgaenzendeAngabenMAD != null;
                if (isMAD)
                {
                    AddForm(report, docModel, new MadMapper(ue23), mode, barcode, TemplateKind.AnhangMad);
                }

                // No continuation kind is passed, so overflow from Zusatzbelehrung produces no
                // extra pages. isMAD is handed to GetTemplate.
                AddForm(report, docModel, new ZusatzbelehrungMapper(docModel), mode, barcode, null, isMAD: isMAD);

                // The value is a nullable bool compared with true, so null counts as no.
                if (docModel.AuskunftWohnsitzInDDR == true)
                {
                    AddForm(report, docModel, new BstuMapper(docModel.CreateC15Daten(true)) { IsPersonBp = true }, mode, barcode, TemplateKind.AnhangBstu);
                }

                if (docModel.LebenspartnerAuskunftWohnsitzInDDR == true)
                {
                    // The second BstuMapper uses CreateC15Daten(false) and IsPersonBp false. isBp:
                    // false is also passed on to the continuation pages for its overflow.
                    AddForm(report, docModel, new BstuMapper(docModel.CreateC15Daten(false)) { IsPersonBp = false }, mode, barcode, TemplateKind.AnhangBstu, isBp: false);
                }
            }

            if (docModel.Auftragsdaten != null)
            {
                AddForm(report, docModel, new AuftragMapper(docModel), mode, barcode, TemplateKind.AnhangC5);
                var art = docModel.Auftragsdaten.UeberpruefungsArt;
                // Here the MAD variant of Zusatzbelehrung is chosen only when the Auftrag's check
                // kind is Ue2Erg or Ue3Erg.
                AddForm(report, docModel, new ZusatzbelehrungMapper(docModel), mode, barcode, null, isMAD: art == DeclarationCheckKind.Ue2Erg || art == DeclarationCheckKind.Ue3Erg);
            }

            if (docModel.Nachbericht != null)
            {
                AddForm(report, docModel, new NachberichtMapper(docModel), mode, barcode, TemplateKind.AnhangC11);
            }

            if (docModel.AnschreibenC1 != null)
            {
                var mapper = new AnschreibenMapper(docModel);
                AddForm(report, docModel, mapper, mode, barcode, null);
                // The two notice templates are appended unfilled, directly after the letter's own
                // pages.
                AddPages(report, mapper.GetTemplateHinweiseBDSG(mode));
                AddPages(report, mapper.GetTemplateHinweiseSÜfinal(mode));
            }

            if (docModel.AnschreibenC4 != null)
            {
                var mapper = new AnschreibenAktualisierungMapper(docModel);
                AddForm(report, docModel, mapper, mode, barcode, null);
                AddPages(report, mapper.GetTemplateHinweiseBDSG(mode));
                AddPages(report, mapper.GetTemplateHinweiseSÜfinal(mode));
            }

            // The report is saved into memory and rewound to position 0, so the caller reads it
            // from the start. The caller owns the returned stream.
            var stream = new MemoryStream();
            report.Save(stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Pfad der (leeren) Formularvorlage; null, wenn es keine gibt
        /// </summary>
        public string GetTemplatePath(TemplateKind templateKind, Mode mode = Mode.Empty)
        {
            switch (templateKind)
            {
                case TemplateKind.C1:
                    // These mappers only provide a template path, so they are created without a
                    // model.
                    return new AnschreibenMapper(null).GetTemplate(mode);
                case TemplateKind.C2_Ue1:
                    return new Ue1Mapper(null).GetTemplate(mode);
                case TemplateKind.C2A_Ue2_Sab:
                    return new Ue2SabMapper(null).GetTemplate(mode);
                case TemplateKind.C3_Ue2_Ue3:
                    return new Ue23Mapper(null).GetTemplate(mode);
                case TemplateKind.C3_MAD:
                    return new MadMapper(null).GetTemplate(mode);
                case TemplateKind.C4:
                    return new AnschreibenAktualisierungMapper(null).GetTemplate(mode);
                case TemplateKind.C5:
                    return new AuftragMapper(null).GetTemplate(mode);
                case TemplateKind.C11:
                    return new NachberichtMapper(null).GetTemplate(mode);
                case TemplateKind.C15:
                    return new BstuMapper(null).GetTemplate(mode);
                default:
                    // Kinds outside the switch are looked up in ReportConst. For example,
                    // AnhangBstu maps to "Anhang_BStU{0}.pdf", and formatting it with "" gives
                    // "Anhang_BStU.pdf". A kind found in neither place returns null.
                    return ReportConst.TemplateFiles.TryGetValue(templateKind, out var fileName) ? FormMapper.GetTemplatePath(string.Format(fileName, ""), mode) : null;
            }
        }

        /// <summary>
        /// The service holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Fuellt eine Vorlage und haengt ihre Seiten und die Fortsetzungsseiten fuer den Ueberschuss an
        /// </summary>
        private static void AddForm(File report, IDocumentModel docModel, IFormMapper mapper, Mode mode, string barcode, TemplateKind? ueberschussKind, bool isBp = true, bool isMAD = false)
        {
            // The mode and isMAD are passed to the mapper to pick the template file.
            var file = new File(mapper.GetTemplate(mode, isMAD));
            mapper.Form = file.Document.Form;
            // Mode.Empty copies the blank template: there is no filling and no barcode.
            if (mode != Mode.Empty)
            {
                mapper.FillForm();
                mapper.SetBarcode(barcode);
            }

            foreach (var page in file.Document.Pages)
            {
                report.Document.Pages.Add(page);
            }

            // Continuation pages are added only when the caller named a continuation kind and the
            // mapper actually reported overflow entries.
            if (ueberschussKind.HasValue && mapper.Ueberschuss != null && mapper.Ueberschuss.Count > 0)
            {
                var ueberschussMapper = new UeberschussMapper(docModel, ueberschussKind.Value, isBp) { Ueberschuss = mapper.Ueberschuss };
                // The page count of the form just added is handed to CreateUeberschussList.
                var pages = ueberschussMapper.CreateUeberschussList(ueberschussKind.Value, file.Document.Pages.Count);
                foreach (var page in pages.Pages)
                {
                    // Each continuation page has its own form, so the mapper is pointed at it
                    // before filling.
                    ueberschussMapper.Form = page.Document.Form;
                    ueberschussMapper.FillForm();
                    report.Document.Pages.Add(page);
                }
            }

            // The mapper is closed only after its pages and any continuation pages have been
            // added.
            mapper.Close();
        }

        private static void AddPages(File report, string templatePath)
        {
            foreach (var page in new File(templatePath).Document.Pages)
            {
                report.Document.Pages.Add(page);
            }
        }
    }
}
