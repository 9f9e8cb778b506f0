// Stand-in for org.pdfclown.documents.contents.composition (PrimitiveComposer, BlockComposer, Length,
// XAlignmentEnum, YAlignmentEnum), written for Else from the program's callers; not the library's code.
// Drawing is handed on to PDFsharp's XGraphics; BlockComposer wraps the text at spaces itself.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using PdfSharp.Drawing;
using Font = org.pdfclown.documents.contents.fonts.Font;

namespace org.pdfclown.documents.contents.composition
{
    /// <summary>
    /// Only Left and Right exist here; the library also has centred and justified alignment.
    /// </summary>
    public enum XAlignmentEnum
    {
        Left,
        Right
    }

    /// <summary>
    /// Only Top exists, and Begin ignores yAlignment, so lines always start at the frame's top; the
    /// library also has Middle and Bottom.
    /// </summary>
    public enum YAlignmentEnum
    {
        Top
    }

    public sealed class Length
    {
        public enum UnitModeEnum
        {
            Absolute
        }

        public Length(double value, UnitModeEnum unitMode)
        {
            Value = value;
        }

        internal double Value { get; }
    }

    /// <summary>Draws into a form, i.e. into the page at the place of the form's widget.</summary>
    public sealed class PrimitiveComposer
    {
        private readonly Stack<double> states = new Stack<double>();
        private readonly List<PointF[]> path = new List<PointF[]>();
        private XGraphics graphics;
        private double lineWidth = 1;

        public PrimitiveComposer(FormXObject form)
        {
            Form = form;
            Scanner = new ContentScanner(form);
        }

        public ContentScanner Scanner { get; }

        internal FormXObject Form { get; }

        internal Font Font { get; private set; }

        internal double FontSize { get; private set; }

        /// <summary>Draws under the page content (field values, so that marks drawn over a field stay on top).</summary>
        internal bool Prepend { get; set; }

        /// <summary>The page graphics at the form's place; null for a form that only measures.</summary>
        internal XGraphics Graphics => graphics ?? (graphics = Form.OpenGraphics(Prepend));

        public void SetFont(Font font, double size)
        {
            Font = font;
            FontSize = size;
        }

        public void BeginLocalState()
        {
            // Only the line width is saved here, and End restores only that; in the library a
            // local state saves and restores the whole graphics state.
            states.Push(lineWidth);
        }

        public void End()
        {
            if (states.Count > 0)
            {
                lineWidth = states.Pop();
            }
        }

        public void SetLineWidth(double width)
        {
            lineWidth = width;
        }

        public void DrawPolyline(PointF[] points)
        {
            path.Add(points);
        }

        public void Stroke()
        {
            if (path.Count > 0 && Graphics != null)
            {
                var pen = new XPen(XColors.Black, lineWidth);
                foreach (var points in path)
                {
                    for (int i = 1; i < points.Length; i++)
                    {
                        Graphics.DrawLine(pen, points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y);
                    }
                }
            }

            path.Clear();
        }

        public void ShowXObject(XObject xObject, PointF location, SizeF size)
        {
            Graphics?.DrawImage(((ImageXObject)xObject).Image, location.X, location.Y, size.Width, size.Height);
        }

        public void Flush()
        {
            graphics?.Dispose();
            graphics = null;
        }
    }

    /// <summary>Lays text out in a frame, line by line, wrapping at spaces.</summary>
    public sealed class BlockComposer
    {
        private static readonly XGraphics Measurer = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards, null);

        private readonly PrimitiveComposer composer;
        private readonly List<Run> line = new List<Run>();
        private RectangleF frame;
        private XAlignmentEnum xAlignment;
        private float x;
        private float y;
        private float lineHeight;
        private float lineSpace;
        private bool wrapped;

        public BlockComposer(PrimitiveComposer baseComposer)
        {
            composer = baseComposer;
        }

        /// <summary>
        /// Stored but never read: a word wider than the line is split at the last character that
        /// fits, with no hyphen, whereas the library hyphenates when this is set.
        /// </summary>
        public bool Hyphenation { get; set; }

        /// <summary>The area taken by the lines shown so far.</summary>
        public RectangleF BoundBox { get; private set; }

        public void Begin(RectangleF frame, XAlignmentEnum xAlignment, YAlignmentEnum yAlignment)
        {
            this.frame = frame;
            this.xAlignment = xAlignment;
            x = frame.Left;
            y = frame.Top;
            lineHeight = 0;
            wrapped = false;
            line.Clear();
            BoundBox = new RectangleF(frame.Location, SizeF.Empty);
        }

        public int ShowText(string text)
        {
            return ShowText(text, null);
        }

        /// <summary>Shows as much of the text as fits into the frame; returns the number of characters shown.</summary>
        public int ShowText(string text, Length lineSpace)
        {
            var font = composer.Font.GetXFont(composer.FontSize);
            var height = (float)font.GetHeight();
            this.lineSpace = (float)(lineSpace?.Value ?? 0);
            int shown = 0;
            foreach (Match token in Regex.Matches(text, @"\r\n|\n|\r| +|[^ \r\n]+"))
            {
                var rest = token.Value;
                if (rest[0] == '\r' || rest[0] == '\n')
                {
                    NewLine();
                    wrapped = false;
                    shown += rest.Length;
                    continue;
                }

                if (rest[0] == ' ')
                {
                    if (line.Count == 0 && wrapped)
                    {
                        shown += rest.Length;
                    }
                    else if (x + Measure(rest, font) > frame.Right)
                    {
                        shown += rest.Length;
                        NewLine();
                        wrapped = true;
                    }
                    else
                    {
                        if (line.Count == 0 && y + height > frame.Bottom + 0.01f)
                        {
                            return shown;
                        }

                        Add(rest, font, height);
                        shown += rest.Length;
                    }

                    continue;
                }

                while (rest.Length > 0)
                {
                    if (line.Count > 0 && x + Measure(rest, font) > frame.Right)
                    {
                        NewLine();
                        wrapped = true;
                    }

                    if (y + height > frame.Bottom + 0.01f)
                    {
                        return shown;
                    }

                    int count = rest.Length;
                    if (x + Measure(rest, font) > frame.Right)
                    {
                        count = 0;
                        while (count < rest.Length && x + Measure(rest.Substring(0, count + 1), font) <= frame.Right)
                        {
                            count++;
                        }

                        if (count == 0)
                        {
                            return shown;
                        }
                    }

                    Add(rest.Substring(0, count), font, height);
                    shown += count;
                    rest = rest.Substring(count);
                    if (rest.Length > 0)
                    {
                        NewLine();
                        wrapped = true;
                    }
                }
            }

            return shown;
        }

        public void ShowBreak()
        {
            NewLine();
            wrapped = false;
        }

        /// <summary>Ends the line and moves the next one by the offset.</summary>
        public void ShowBreak(SizeF offset)
        {
            if (line.Count > 0)
            {
                NewLine();
            }

            y += offset.Height;
            x = frame.Left + offset.Width;
            wrapped = false;
        }

        public void End()
        {
            DrawLine();
        }

        private static float Measure(string text, XFont font)
        {
            return (float)Measurer.MeasureString(text, font).Width;
        }

        private void Add(string text, XFont font, float height)
        {
            var last = line.Count > 0 ? line[line.Count - 1] : null;
            if (last != null && last.Font == font && last.X + last.Width == x)
            {
                last.Text += text;
                last.Width = Measure(last.Text, font);
            }
            else
            {
                line.Add(new Run { Text = text, Font = font, X = x, Width = Measure(text, font) });
            }

            x = line[line.Count - 1].X + line[line.Count - 1].Width;
            lineHeight = Math.Max(lineHeight, height);
        }

        private void NewLine()
        {
            var height = line.Count > 0 ? lineHeight : (float)composer.Font.GetXFont(composer.FontSize).GetHeight();
            DrawLine();
            y += height + lineSpace;
            x = frame.Left;
            lineHeight = 0;
        }

        /// <summary>Draws the runs of the current line and records its characters in the form.</summary>
        private void DrawLine()
        {
            if (line.Count == 0)
            {
                return;
            }

            var shift = xAlignment == XAlignmentEnum.Right ? frame.Right - x : 0;
            var text = new TextString();
            foreach (var run in line)
            {
                var baseline = y + (float)(run.Font.GetHeight() * run.Font.CellAscent / run.Font.CellSpace);
                composer.Graphics?.DrawString(run.Text, run.Font, XBrushes.Black, run.X + shift, baseline, XStringFormats.BaseLineLeft);
                var left = run.X + shift;
                foreach (var c in run.Text)
                {
                    var width = Measure(c.ToString(), run.Font);
                    text.TextChars.Add(new TextChar(new RectangleF(left, y, width, baseline + 1 - y)));
                    left += width;
                }

            }

            composer.Form.Texts.Add(text);
            BoundBox = RectangleF.Union(BoundBox, new RectangleF(line[0].X + shift, y, x - line[0].X, lineHeight));
            line.Clear();
        }

        private sealed class Run
        {
            public string Text;
            public XFont Font;
            public float X;
            public float Width;
        }
    }
}
