// Stand-in for org.pdfclown.documents.interaction.forms (Form, Fields, Field, TextField) and
// org.pdfclown.documents.interaction.annotations (Widget, Appearance, AppearanceStates), written for Else
// from the program's callers; not the library's code. Values go to the AcroForm of the PDFsharp document;
// text values are drawn into the page when the document is saved.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using org.pdfclown.documents.contents;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interaction.annotations;
using org.pdfclown.objects;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.AcroForms;
using PdfSharp.Pdf.Advanced;
using Font = org.pdfclown.documents.contents.fonts.Font;
using PdfName = org.pdfclown.objects.PdfName;

namespace org.pdfclown.documents.interaction.forms
{
    public sealed class Form
    {
        private PdfDictionary emptyAppearance;

        internal Form(Document document, PdfAcroForm acroForm)
        {
            Document = document;
            Fields = new Fields(this, acroForm);
            var fonts = acroForm.Elements.GetDictionary("/DR")?.Elements.GetDictionary("/Font");
            if (fonts != null)
            {
                foreach (var key in fonts.Elements.Keys)
                {
                    var baseFont = (fonts.Elements.GetObject(key) as PdfDictionary)?.Elements.GetName("/BaseFont") ?? "/Helvetica";
                    // Each font named in the form's /DR resources becomes a Times New Roman or
                    // Arial face, picked from its BaseFont name. The library instead wraps the
                    // font dictionary the document actually holds.
                    Resources.Fonts[new PdfName(key.TrimStart('/'))] = Font.FromBaseFont(baseFont.TrimStart('/'));
                }
            }
        }

        public Document Document { get; }

        public Fields Fields { get; }

        public Resources Resources { get; } = new Resources();

        public PdfDirectObject BaseObject => new PdfDirectObject(Document.File);

        /// <summary>An empty appearance, given to text widgets whose value is drawn into the page.</summary>
        internal PdfReference EmptyAppearance
        {
            get
            {
                if (emptyAppearance == null)
                {
                    emptyAppearance = new PdfDictionary(Document.Pdf);
                    emptyAppearance.Elements["/Type"] = new PdfSharp.Pdf.PdfName("/XObject");
                    emptyAppearance.Elements["/Subtype"] = new PdfSharp.Pdf.PdfName("/Form");
                    emptyAppearance.Elements["/BBox"] = new PdfRectangle(new XRect(0, 0, 1, 1));
                    emptyAppearance.CreateStream(new byte[0]);
                    Document.Pdf.Internals.AddObject(emptyAppearance);
                }

                return emptyAppearance.Reference;
            }
        }
    }

    public sealed class Fields
    {
        private readonly Form form;
        private readonly PdfAcroForm acroForm;
        private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();

        internal Fields(Form form, PdfAcroForm acroForm)
        {
            this.form = form;
            this.acroForm = acroForm;
        }

        /// <summary>The field with the given full name; null when there is none.</summary>
        public Field this[string name]
        {
            get
            {
                if (!fields.TryGetValue(name, out var field))
                {
                    var acroField = acroForm.Fields[name];
                    if (acroField == null)
                    {
                        return null;
                    }

                    field = acroField is PdfTextField ? new TextField(form, acroField) : new Field(form, acroField);
                    fields[name] = field;
                }

                return field;
            }
        }

        public IEnumerable<Field> Values => Enumerable.Range(0, acroForm.Fields.Count).Select(i => this[acroForm.Fields[i].Name]).ToList();
    }

    public class Field
    {
        internal Field(Form form, PdfAcroField acroField)
        {
            Document = form.Document;
            AcroField = acroField;
            var page = Document.Pdf.Pages.Cast<PdfPage>().FirstOrDefault(p => p.Elements.GetArray("/Annots")?.Elements.OfType<PdfReference>().Any(r => r == acroField.Reference || r.Value == acroField) == true)
                ?? Document.Pdf.Pages[0];
            // Each field gets exactly one widget. It sits on the first page whose /Annots array
            // refers to the field, or else on the first page. The library gives one widget for
            // each widget annotation of the field, so a field with several widget kids is reduced
            // to one here.
            Widgets = new List<Widget> { new Widget(this, page) };
        }

        internal PdfAcroField AcroField { get; }

        public string Name => AcroField.Name;

        public Document Document { get; }

        public IList<Widget> Widgets { get; }

        /// <summary>The default appearance entry (DA), e.g. "/Helv 9 Tf 0 g".</summary>
        public string DefaultAppearance => AcroField.Elements.GetString("/DA");

        /// <summary>Text of the value; a check box is checked by any value but empty and "Off".</summary>
        public virtual object Value
        {
            get { return AcroField.Elements.GetName("/V")?.TrimStart('/'); }
            set
            {
                var text = value?.ToString();
                if (AcroField is PdfCheckBoxField checkBox)
                {
                    checkBox.Checked = !string.IsNullOrEmpty(text) && text != "Off";
                }
                else
                {
                    AcroField.Elements.SetString("/V", text ?? "");
                }
            }
        }
    }

    public sealed class TextField : Field
    {
        internal TextField(Form form, PdfAcroField acroField) : base(form, acroField)
        {
        }

        public override object Value
        {
            get { return AcroField.Elements.GetString("/V"); }
            set { AcroField.Elements.SetString("/V", value?.ToString() ?? ""); }
        }

        /// <summary>Draws the value into the page and gives the widget an empty appearance.</summary>
        internal void ShowValue()
        {
            var text = (string)Value;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var composer = new PrimitiveComposer(Widgets[0].Appearance.Normal[null]) { Prepend = true };
            ShowValue(composer, text);
            composer.Flush();
            var appearance = new PdfDictionary(Document.Pdf);
            appearance.Elements["/N"] = Document.Form.EmptyAppearance;
            AcroField.Elements["/AP"] = appearance;
        }

        /// <summary>Lays the text out in the widget box (one line, or wrapped where the box is high enough).</summary>
        internal void ShowValue(PrimitiveComposer composer, string text)
        {
            var match = Regex.Match(DefaultAppearance ?? "", @"/(\S+)\s+([\d.]+)\s+Tf");
            var size = match.Success ? double.Parse(match.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            var font = match.Success ? Document.Form.Resources.Fonts[new PdfName(match.Groups[1].Value)] : null;
            composer.SetFont(font ?? new StandardType1Font(Document, StandardType1Font.FamilyEnum.Times, false, false), size > 0 ? size : 9);
            var box = Widgets[0].Box;
            var block = new BlockComposer(composer);
            block.Begin(new RectangleF(2, 1, box.Width - 4, box.Height - 2), XAlignmentEnum.Left, YAlignmentEnum.Top);
            block.ShowText(text);
            block.End();
        }
    }
}

namespace org.pdfclown.documents.interaction.annotations
{
    public sealed class Widget
    {
        internal Widget(forms.Field field, PdfPage page)
        {
            Field = field;
            Page = page;
            Appearance = new Appearance(this);
        }

        internal forms.Field Field { get; }

        internal PdfPage Page { get; }

        internal FormXObject NormalAppearance { get; set; }

        /// <summary>The widget rectangle on its page, in points from the top left corner.</summary>
        public RectangleF Box
        {
            get
            {
                var rect = Field.AcroField.Elements.GetRectangle("/Rect");
                return new RectangleF((float)rect.X1, (float)(Page.Height.Point - rect.Y2), (float)rect.Width, (float)rect.Height);
            }
        }

        public Appearance Appearance { get; }
    }

    public sealed class Appearance
    {
        internal Appearance(Widget widget)
        {
            Normal = new AppearanceStates(widget);
        }

        public AppearanceStates Normal { get; }
    }

    /// <summary>The appearance of a widget: a form drawn over the widget's place on the page.</summary>
    public sealed class AppearanceStates
    {
        private readonly Widget widget;

        internal AppearanceStates(Widget widget)
        {
            this.widget = widget;
        }

        public FormXObject this[PdfName state]
        {
            // The state argument is ignored. Every state name gives the widget's one normal
            // appearance, created on first use at the widget's box size. The library looks the
            // appearance up by state name instead.
            get { return widget.NormalAppearance ?? (widget.NormalAppearance = new FormXObject(widget.Field.Document, widget.Box.Size) { Widget = widget }); }
            set { value.Widget = widget; widget.NormalAppearance = value; }
        }
    }
}
