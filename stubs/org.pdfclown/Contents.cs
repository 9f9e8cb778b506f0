// Stand-in for org.pdfclown.documents.contents (Resources, FontResources, IContentContext, ContentScanner,
// ITextString, TextChar), org.pdfclown.documents.contents.xObjects (XObject, FormXObject, ImageXObject),
// org.pdfclown.documents.contents.entities.Image, org.pdfclown.tools.TextExtractor, org.pdfclown.objects
// (PdfName, PdfDirectObject) and org.pdfclown.util.math.geom.GeomUtils, written for Else from the program's
// callers; not the library's code. Drawing is handed on to PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interaction.annotations;
using org.pdfclown.documents.interaction.forms;
using PdfSharp.Drawing;
using Font = org.pdfclown.documents.contents.fonts.Font;

namespace org.pdfclown.documents.contents
{
    public sealed class Resources
    {
        public FontResources Fonts { get; } = new FontResources();
    }

    public sealed class FontResources
    {
        private readonly Dictionary<objects.PdfName, Font> fonts = new Dictionary<objects.PdfName, Font>();

        /// <summary>The font under the given name; null when there is none.</summary>
        public Font this[objects.PdfName name]
        {
            get { return name != null && fonts.TryGetValue(name, out var font) ? font : null; }
            internal set { fonts[name] = value; }
        }

        public bool TryGetValue(objects.PdfName name, out Font font)
        {
            return fonts.TryGetValue(name, out font);
        }

        public void Add(objects.PdfName name, Font font)
        {
            fonts.Add(name, font);
        }
    }

    public interface IContentContext
    {
    }

    public sealed class ContentScanner
    {
        internal ContentScanner(IContentContext contentContext)
        {
            ContentContext = contentContext;
        }

        public IContentContext ContentContext { get; }
    }

    /// <summary>A line of text shown in a content context.</summary>
    public interface ITextString
    {
        IList<TextChar> TextChars { get; }
    }

    public sealed class TextChar
    {
        internal TextChar(RectangleF box)
        {
            Box = box;
        }

        /// <summary>The glyph box in the coordinates of its content context (top left origin).</summary>
        public RectangleF Box { get; }
    }

    internal sealed class TextString : ITextString
    {
        public IList<TextChar> TextChars { get; } = new List<TextChar>();
    }
}

namespace org.pdfclown.documents.contents.xObjects
{
    public abstract class XObject
    {
        public abstract SizeF Size { get; }
    }

    /// <summary>
    /// A form drawn over a widget: what is composed into it goes into the widget's place on the page.
    /// A form that belongs to no widget only measures.
    /// </summary>
    public sealed class FormXObject : XObject, IContentContext
    {
        private readonly SizeF size;

        public FormXObject(Document context, SizeF size)
        {
            Document = context;
            this.size = size;
        }

        public override SizeF Size => Widget != null ? Widget.Box.Size : size;

        internal Document Document { get; }

        internal Widget Widget { get; set; }

        /// <summary>The lines of text composed into this form.</summary>
        internal List<ITextString> Texts { get; } = new List<ITextString>();

        /// <summary>Graphics at the widget's place on its page; prepended ones draw under what the page has.</summary>
        internal XGraphics OpenGraphics(bool prepend)
        {
            if (Widget == null)
            {
                return null;
            }

            var box = Widget.Box;
            var graphics = XGraphics.FromPdfPage(Widget.Page, prepend ? XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append);
            graphics.TranslateTransform(box.X, box.Y);
            graphics.IntersectClip(new XRect(0, 0, box.Width, box.Height));
            return graphics;
        }

        /// <summary>The value of the widget's text field as laid out, then the lines composed into the form.</summary>
        internal IList<ITextString> GetTexts()
        {
            var texts = new List<ITextString>();
            if (Widget?.Field is TextField field && field.Value is string value && value.Length > 0)
            {
                var measure = new FormXObject(Document, Size);
                field.ShowValue(new PrimitiveComposer(measure), value);
                texts.AddRange(measure.Texts);
            }

            texts.AddRange(Texts);
            return texts;
        }
    }

    internal sealed class ImageXObject : XObject
    {
        internal ImageXObject(XImage image)
        {
            Image = image;
        }

        internal XImage Image { get; }

        public override SizeF Size => new SizeF(Image.PixelWidth, Image.PixelHeight);
    }
}

namespace org.pdfclown.documents.contents.entities
{
    public sealed class Image
    {
        private readonly byte[] data;
        private readonly XImage image;

        private Image(byte[] data)
        {
            this.data = data;
            image = XImage.FromStream(new MemoryStream(data));
        }

        /// <summary>Reads a JPEG, PNG or BMP image.</summary>
        public static Image Get(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return new Image(buffer.ToArray());
        }

        public int Width => image.PixelWidth;

        public int Height => image.PixelHeight;

        public XObject ToXObject(Document context)
        {
            return new ImageXObject(XImage.FromStream(new MemoryStream(data)));
        }
    }
}

namespace org.pdfclown.tools
{
    using org.pdfclown.documents.contents;

    public sealed class TextExtractor
    {
        /// <summary>The lines of text in the content context, under the context's area.</summary>
        public IDictionary<RectangleF?, IList<ITextString>> Extract(IContentContext contentContext)
        {
            var result = new Dictionary<RectangleF?, IList<ITextString>>();
            var form = (FormXObject)contentContext;
            var texts = form.GetTexts();
            if (texts.Count > 0)
            {
                result[new RectangleF(PointF.Empty, form.Size)] = texts;
            }

            return result;
        }
    }
}

namespace org.pdfclown.objects
{
    public sealed class PdfName : IEquatable<PdfName>
    {
        public static readonly PdfName BaseFont = new PdfName("BaseFont");

        public PdfName(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }

        public bool Equals(PdfName other)
        {
            return other != null && other.StringValue == StringValue;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PdfName);
        }

        public override int GetHashCode()
        {
            return StringValue?.GetHashCode() ?? 0;
        }
    }

    /// <summary>The object behind a wrapper, with the file it belongs to.</summary>
    public sealed class PdfDirectObject
    {
        internal PdfDirectObject(files.File file)
        {
            File = file;
        }

        public files.File File { get; }
    }
}

namespace org.pdfclown.util.math.geom
{
    public static class GeomUtils
    {
        /// <summary>The size scaled, keeping its aspect ratio, to fit into the limit.</summary>
        public static SizeF Scale(SizeF size, SizeF limit)
        {
            var factor = Math.Min(limit.Width / size.Width, limit.Height / size.Height);
            return new SizeF(size.Width * factor, size.Height * factor);
        }
    }
}
