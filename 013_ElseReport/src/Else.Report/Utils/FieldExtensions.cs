using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interaction.forms;
using org.pdfclown.objects;
using Font = org.pdfclown.documents.contents.fonts.Font;

namespace Else.Report.Utils
{
    public static class FieldExtensions
    {
        /// <summary>
        /// Font and size of the field's default appearance (DA); false when it names none
        /// </summary>
        public static bool GetFont(this Field field, out PdfName fontName, out double fontSize)
        {
            fontName = null;
            fontSize = 0;
            var match = Regex.Match(field?.DefaultAppearance ?? "", @"/(\S+)\s+([\d.]+)\s+Tf");
            if (!match.Success)
            {
                return false;
            }

            fontName = new PdfName(match.Groups[1].Value);
            fontSize = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Number of characters of the text that fit into the field, laid out as its value; rect is the area they take
        /// </summary>
        public static int MeasureText(this Field field, string text, out RectangleF rect)
        {
            var box = field.Widgets[0].Box;
            var composer = new PrimitiveComposer(new FormXObject(field.Document, box.Size));
            Font font = field.GetFont(out var fontName, out var fontSize) ? field.Document.Form.Resources.Fonts[fontName] : null;
            composer.SetFont(font ?? new StandardType1Font(field.Document, StandardType1Font.FamilyEnum.Times, false, false), fontSize > 0 ? fontSize : 9);
            var block = new BlockComposer(composer);
            block.Begin(new RectangleF(2, 1, box.Width - 4, box.Height - 2), XAlignmentEnum.Left, YAlignmentEnum.Top);
            int shown = block.ShowText(text);
            block.End();
            rect = block.BoundBox;
            return shown;
        }
    }
}
