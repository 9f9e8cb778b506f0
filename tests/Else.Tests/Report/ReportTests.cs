/*
 * Renders documents through the report service into PDFs and reads them back with PdfSharp to
 * check what was printed. The Printed helper collects the form field values by name and the
 * decoded content stream text of each page. Tests check field values, and they find the template
 * used for a page by its file name in that page's text. The builders from TestDocuments supply the
 * base documents, and the shared fixture supplies the services the report needs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Else.Base.Types;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Report;
using Else.Model.Types;
using Else.Report;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using static Else.Tests.Model.TestDocuments;

namespace Else.Tests.Report
{
    [Collection("Program")]
    public class ReportTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own service.
        /// </summary>
        private readonly IModelReport report = new ReportService();

        /// <summary>The printed PDF: its field values by name, and the text of each page.</summary>
        private class Printed
        {
            /// <summary>
            /// A list per name because the same field can occur more than once, as C15BpName does
            /// when the annex is printed for both the person and the partner.
            /// </summary>
            public readonly Dictionary<string, List<string>> Fields = new Dictionary<string, List<string>>();
            public readonly List<string> Pages = new List<string>();

            public Printed(Stream pdf)
            {
                // Import mode is enough to read the fields and page streams.
                PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
                // A PDF without a form yields no fields at all.
                for (int i = 0; document.AcroForm != null && i < document.AcroForm.Fields.Count; i++)
                {
                    var field = document.AcroForm.Fields[i];
                    var v = field.Elements["/V"];
                    // Checkboxes store /V as a name, which reads as "/Yes", and text fields as a
                    // string; any other value, or none, gives null.
                    string value = v is PdfName name ? name.Value : (v as PdfString)?.Value;

                    if (!Fields.TryGetValue(field.Name, out var values))
                    {
                        Fields[field.Name] = values = new List<string>();
                    }

                    values.Add(value);
                }

                foreach (PdfPage page in document.Pages)
                {
                    // UnfilteredValue is the decompressed content stream, decoded as Windows-1252
                    // and joined per page; this assumes every contents element is a reference to a
                    // stream dictionary.
                    Pages.Add(string.Concat(page.Contents.Elements.Select(e => Encoding.GetEncoding(1252).GetString(((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)e).Value).Stream.UnfilteredValue))));
                }
            }

            /// <summary>
            /// Returns the first occurrence and throws if the form has no field of that name.
            /// </summary>
            public string this[string name] => Fields[name].First();
        }

        /// <summary>
        /// Extends the Ue1 document with a male sex, a second first name and one residence; the
        /// postcode and city asserted later come from the Residence helper, not from here.
        /// </summary>
        private static DocumentModel Ue1WithResidences()
        {
            var doc = WithLists(Ue1());
            var p = doc.Ue1Sicherheitserklaerung.Personalien;
            p.Geschlecht = Sex.Male;
            p.WeitereVornamen.Add(new VornameItem { Vorname = "Peter" });
            var residence = Residence(30, 0);
            residence.Strasse = "Hauptstraße";
            residence.Hausnummer = "1";
            // The item is linked to the list it is added to.
            residence.ParentModel = doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland;
            doc.Ue1Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Add(residence);
            return doc;
        }

        [Fact]
        public void DeclarationPrintsPersonAndResidencesIntoTheTemplateOfTheMode()
        {
            var draft = new Printed(report.CreateReport(Ue1WithResidences(), Mode.Draft));

            // The main first name and the additional ones are joined with ", ".
            Assert.Equal("Max, Peter", draft["PersonVornamen"]);
            Assert.Equal("17.05.1980", draft["PersonGeburtsdatum"]);
            Assert.Equal("/Yes", draft["PersonMaennlich"]);
            Assert.Equal("Hauptstraße 1, 50667 Köln", draft["WohnsitzAdresse"]);
            // Each mode prints into its own template, recognisable by its file name in the first
            // page's text.
            Assert.Contains("C2_Ue1_Draft.pdf", draft.Pages[0]);
            Assert.Contains("C2_Ue1_Final.pdf", new Printed(report.CreateReport(Ue1WithResidences(), Mode.Final)).Pages[0]);
        }

        [Fact]
        public void DeclarationWithGreyscalePhotoPrintsThePhoto()
        {
            var doc = Ue1WithResidences();
            // A one-channel (grey) JPEG, as the image editor saves a greyscale photo.
            doc.Ue1Sicherheitserklaerung.Personalien.LichtbildDaten = new Else.Base.ImageSelectHandler.ImageData(System.Convert.FromBase64String(
                "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAgGBgcGBQgHBwcJCQgKDBQNDAsLDBkSEw8UHRofHh0aHBwgJC4nICIsIxwcKDcpLDAxNDQ0Hyc5PTgyPC4zNDL/wAALCAAQABABAREA/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/9oACAEBAAA/APN/B3/LOvoDwd/yzr5/8Hf8s6+gPB3/ACzr/9k="));

            // Copied out so the raw PDF bytes can be searched.
            var pdf = new MemoryStream();
            report.CreateReport(doc, Mode.Final).CopyTo(pdf);

            // The embedded image keeps its single grey channel instead of being converted to
            // colour.
            Assert.Contains("/DeviceGray", Encoding.ASCII.GetString(pdf.ToArray()));
        }

        [Fact]
        public void ResidencesBeyondTheFormsRowsGoOnAContinuationPage()
        {
            var doc = WithLists(Ue1(DeclarationPersonKind.EmployeeOrOfficial, DeclarationCheckKind.Ue2));
            for (int i = 0; i < 13; i++)
            {
                // Each residence shifts the arguments down by 12: i = 0 gives (156, 145), i = 12
                // gives (12, 1).
                var residence = Residence(13 * 12 - i * 12, 13 * 12 - i * 12 - 11);
                residence.Strasse = "Weg" + i;
                residence.Hausnummer = "1";
                residence.Ort = "Ort" + i;
                residence.ParentModel = doc.Ue23Sicherheitserklaerung.WohnsitzeDeutschland;
                doc.Ue23Sicherheitserklaerung.WohnsitzeDeutschland.Wohnsitze.Add(residence);
            }

            var printed = new Printed(report.CreateReport(doc, Mode.Final));

            // The form's own rows can't hold 13 residences, so the continuation checkbox is
            // ticked.
            Assert.Equal("/Yes", printed["WohnsitzeFortsetzung"]);
            // Single also proves the annex template is used for exactly one page.
            string continuation = printed.Pages.Single(p => p.Contains("Anhang_SichErkl.pdf"));
            // Weg12 is the last residence added, and it reaches the annex.
            Assert.Contains("Weg12 1, 50667 Ort12", continuation);
            Assert.Equal("Seite 1 / 1", printed["AnhSeitennummer"]);
        }

        [Fact]
        public void C15AnnexIsPrintedForPersonAndPartner()
        {
            // A soldier's Ue3 declaration carries partner data as well as the person's.
            var doc = WithLists(Ue1(DeclarationPersonKind.Soldier, DeclarationCheckKind.Ue3));
            var ue3 = doc.Ue23Sicherheitserklaerung;
            ue3.Personalien.WohnhaftInDDR = true;
            ue3.WohnsitzeDeutschland.WohnsitzeDDR.Add(new WohnsitzDDRItem { Anschrift = "Karl-Marx-Allee 1, Berlin", ParentModel = ue3.WohnsitzeDeutschland });
            ue3.LebensPartnerPersonalien.Name = "Ostfrau";
            ue3.LebensPartnerPersonalien.Rufname = "Anke";
            ue3.LebensPartnerPersonalien.GeburtsDatum = new Date(1982, 3, 4);
            ue3.LebensPartnerPersonalien.WohnhaftInDDR = true;
            ue3.LebensPartnerWohnsitzeDeutschland.WohnsitzeDDR.Add(new WohnsitzDDRItem { Anschrift = "Lange Straße 2, Rostock", ParentModel = ue3.LebensPartnerWohnsitzeDeutschland });

            var printed = new Printed(report.CreateReport(doc, Mode.Final));

            // The C15 annex is printed once for the person and once for the partner, in that
            // order.
            Assert.Equal(2, printed.Fields["C15BpName"].Count);
            Assert.StartsWith("Muster", printed.Fields["C15BpName"][0]);
            Assert.StartsWith("Ostfrau", printed.Fields["C15BpName"][1]);
            // Fields with no value read as null.
            Assert.Contains(printed.Fields["C15BpWohnanschriften"], v => (v ?? "").Contains("Rostock"));
        }

        [Fact]
        public void OrderFormAndLetterArePrintedForTheSecurityOfficer()
        {
            var order = new DocumentModel();
            order.InitAuftrag(OrderKind.NewOrderC5);
            WithLists(order);
            order.AuftragSicherheitserklaerung.Name = "Auftragmann";
            order.AuftragSicherheitserklaerung.Vorname = "Karl";
            order.DienststellenAngaben.DienststellenBezeichnung = "Amt für Test";
            order.Auftragsdaten.FunktionalerSaboSchutz = true;
            order.Auftragsdaten.SiBeDienststelle = "SiBe Amt für Test";

            var c5 = new Printed(report.CreateReport(order, Mode.Final));
            // The order form prints the name as "Name, Vorname".
            Assert.Equal("Auftragmann, Karl", c5["BpNameVorname"]);
            Assert.Equal("SiBe Amt für Test", c5["SiBeDienststelle"]);

            var letter = new DocumentModel();
            letter.InitAuftrag(OrderKind.NewRequestC1);
            WithLists(letter);
            letter.AnschreibenC1.Vorname = "Berta";
            letter.AnschreibenC1.Name = "Brief";
            letter.AnschreibenC1.DerzeitigeNichtZukuenftigeTaetigkeit = false;
            var c1 = new Printed(report.CreateReport(letter, Mode.Final));
            // The letter prints "Vorname Name".
            Assert.Equal("Berta Brief", c1["PersonAnrede"]);
            // A false DerzeitigeNichtZukuenftigeTaetigkeit ticks the future-activity box.
            Assert.Equal("/Yes", c1["ZukuenftigeTaetigkeit"]);
            Assert.Equal(3, c1.Pages.Count);
        }

        [Fact]
        public void BlankFormIsTheTemplateWithoutValues()
        {
            // Empty mode asks only for the template's path, and nothing is filled.
            string c15 = report.GetTemplatePath(TemplateKind.C15, Mode.Empty);

            Assert.EndsWith("C15_Empty.pdf", c15);
            using (var file = File.OpenRead(c15))
            {
                Assert.True(string.IsNullOrEmpty(new Printed(file)["C15BpName"]));
            }

            string c19 = report.GetTemplatePath(TemplateKind.C19, Mode.Empty);
            // The C19 template is checked only for the PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(c19));

            // Empty mode still picks the template from the document, but it prints none of the
            // document's values.
            var blank = new Printed(report.CreateReport(Ue1WithResidences(), Mode.Empty));
            Assert.True(string.IsNullOrEmpty(blank["PersonVornamen"]));
            Assert.Contains("C2_Ue1_Empty.pdf", blank.Pages[0]);
        }
    }
}
