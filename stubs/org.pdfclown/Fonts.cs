// Stand-in for org.pdfclown.documents.contents.fonts (Font, StandardType1Font), written for Else from the
// program's callers; not the library's code. Fonts are PDFsharp fonts; FontResolver finds their files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfName = org.pdfclown.objects.PdfName;

namespace org.pdfclown.documents.contents.fonts
{
    public class Font
    {
        private readonly string family;
        private readonly XFontStyleEx style;
        private readonly Dictionary<double, XFont> fonts = new Dictionary<double, XFont>();

        internal Font(string family, bool bold, bool italic, string baseFont)
        {
            this.family = family;
            style = (bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            BaseDataObject = new Dictionary<PdfName, object> { [PdfName.BaseFont] = new PdfName(baseFont) };
        }

        /// <summary>The font dictionary entries (BaseFont).</summary>
        public IDictionary<PdfName, object> BaseDataObject { get; }

        /// <summary>Loads a TrueType font file.</summary>
        public static Font Get(Document context, string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Font file not found", path);
            }

            return new Font(path, false, false, Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>The font for a standard font name such as Helvetica, Times-Italic or ArialMT.</summary>
        internal static Font FromBaseFont(string baseFont)
        {
            return new Font(baseFont.Contains("Times") ? "Times New Roman" : "Arial", baseFont.Contains("Bold"), baseFont.Contains("Italic") || baseFont.Contains("Oblique"), baseFont);
        }

        internal XFont GetXFont(double size)
        {
            if (!fonts.TryGetValue(size, out var font))
            {
                fonts[size] = font = new XFont(family, size, style);
            }

            return font;
        }
    }

    public class StandardType1Font : Font
    {
        public enum FamilyEnum
        {
            Times
        }

        public StandardType1Font(Document context, FamilyEnum family, bool bold, bool italic)
            : base("Times New Roman", bold, italic, "Times-" + (bold ? (italic ? "BoldItalic" : "Bold") : (italic ? "Italic" : "Roman")))
        {
        }
    }

    /// <summary>
    /// Finds font files for PDFsharp: the Windows fonts, else DejaVu (Debian's fonts-dejavu-core, which
    /// mono-complete brings along); a family name that is a font file path is that file. Nothing is shipped.
    /// A missing italic or bold face is simulated from the regular one.
    /// </summary>
    internal sealed class FontResolver : IFontResolver
    {
        private static readonly string[] Folders = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts/truetype/dejavu" };

        // regular, bold, italic, bold italic
        private static readonly string[][] Serif = { new[] { "times.ttf", "DejaVuSerif.ttf" }, new[] { "timesbd.ttf", "DejaVuSerif-Bold.ttf" }, new[] { "timesi.ttf", "DejaVuSerif-Italic.ttf" }, new[] { "timesbi.ttf", "DejaVuSerif-BoldItalic.ttf" } };
        private static readonly string[][] Sans = { new[] { "arial.ttf", "DejaVuSans.ttf" }, new[] { "arialbd.ttf", "DejaVuSans-Bold.ttf" }, new[] { "ariali.ttf", "DejaVuSans-Oblique.ttf" }, new[] { "arialbi.ttf", "DejaVuSans-BoldOblique.ttf" } };

        internal static void Install()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            if (File.Exists(familyName))
            {
                return new FontResolverInfo(familyName, bold, italic);
            }

            var faces = familyName.Contains("Times") || familyName.Contains("Serif") ? Serif : Sans;
            var path = Find(faces[(bold ? 1 : 0) + (italic ? 2 : 0)]);
            if (path != null)
            {
                return new FontResolverInfo(path);
            }

            path = Find(faces[0]) ?? Find(Sans[0]);
            return path == null ? null : new FontResolverInfo(path, bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        private static string Find(string[] names)
        {
            return names.SelectMany(name => Folders.Where(folder => !string.IsNullOrEmpty(folder)).Select(folder => Path.Combine(folder, name))).FirstOrDefault(File.Exists);
        }
    }
}
