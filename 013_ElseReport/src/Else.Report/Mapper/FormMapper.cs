/*
 * Fills the fields of a PDF AcroForm, handled through PDF Clown, from report model data; derived
 * mappers supply the template path, the barcode text and the FillForm sequence. The Form property
 * must be set first, because every field lookup goes through it and its setter builds the fallback
 * fonts for that document. Plain values go through SetField, which writes the value, measures
 * whether it fits and, when it does not, stamps an embedded image into the field and returns true
 * so the caller can record the data in an ueberschuss list. The SetList overloads fill numbered
 * field slots up to a given count and move the remaining items to a fortsetzung list, while
 * SetFormatedText, SetMultilineField and SetImageField draw straight into a widget's appearance
 * stream. The static ToString methods turn model items into text and are handed to
 * Formatter.Instance by RegisterFormatter.
 */
using Else.Base.Logging;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Report;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Report;
using Else.Model.Types;
using Else.Report.Utils;
using Else.ResourceLib;
using Else.ResourceLib.Properties;
using org.pdfclown.documents;
using org.pdfclown.documents.contents;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.entities;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interaction.annotations;
using org.pdfclown.documents.interaction.forms;
using org.pdfclown.objects;
using org.pdfclown.tools;
using org.pdfclown.util.math.geom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Font = org.pdfclown.documents.contents.fonts.Font;
using Image = org.pdfclown.documents.contents.entities.Image;
using Resources = Else.ResourceLib.Properties.Resources;

namespace Else.Report.Mapper
{
    /// <summary>
    /// Basisklasse für einlaufende Modelle die in ein PDF-Formular gemappt werden
    /// </summary>
    public abstract class FormMapper : IFormMapper
    {
        /// <summary>
        /// Links the PDF base font name of a regular face to the resource name and font file of its
        /// italic face, so that SetFormatedText can show italic spans in the same family as the
        /// field's own font.
        /// </summary>
        private class FontMapping
        {
            /// <summary>
            /// Compared exactly, with case, against the BaseFont entry of the font that the field's
            /// default appearance names.
            /// </summary>
            public string NormalName;
            /// <summary>
            /// Key under which the loaded italic font is stored in the document's font resources,
            /// so a later call finds it there and skips loading the file again.
            /// </summary>
            public string ItalicName;
            /// <summary>
            /// Font file passed to Font.Get when the italic face is not yet in the document
            /// resources.
            /// </summary>
            public string FileName;
        }

        /// <summary>
        /// Table searched by SetFormatedText; it has one entry. When no entry matches the field's
        /// font, the Times italic made in the Form setter is used for italic spans instead.
        /// </summary>
        private static readonly FormMapper.FontMapping[] fontMapping = new FormMapper.FontMapping[]
        {
            new FormMapper.FontMapping()
            {
                NormalName = "ArialMT",
                ItalicName = "Arial-ItalicMT",
                FileName = @"C:\Windows\Fonts\Ariali.ttf"
            }
        };

        /// <summary>
        /// Created once per mapper instance; used for missing fields, font loading errors and
        /// failures while removing the cover page.
        /// </summary>
        protected Logger logger = new Logger(typeof(FormMapper));

        /// <summary>
        /// Implemented by derived mappers to write the whole model into Form with the protected
        /// setters below.
        /// </summary>
        public abstract void FillForm();
        /// <summary>
        /// Returns the template file for a mode; derived classes can build it with the protected
        /// GetTemplate(fileName, mode) helper.
        /// </summary>
        public abstract string GetTemplate(Mode mode, bool isMAD = false);
        public abstract void SetBarcode(string value);
        /// <summary>
        /// The only value GetBoolValue hands out for true, so a checkbox receives it when its flag
        /// is set and stays unset otherwise.
        /// </summary>
        protected static string CHECKBOX_YES = "Yes";
        protected static string BR = "\n";
        /// <summary>
        /// Point size used by SetFormatedText and SetMultilineField when the field's default
        /// appearance names no font, and returned by GetFontSize for most fields.
        /// </summary>
        protected static double FONTSIZE = 9.0;
        /// <summary>
        /// Point size that GetFontSize returns for fields whose name contains the
        /// WeiterePersonenVorname identifier.
        /// </summary>
        protected static double FONTSIZE_SMALL = 8.0;
        /// <summary>
        /// Extra line spacing in points that SetFormatedText and SetMultilineField pass to
        /// BlockComposer.ShowText as an absolute length.
        /// </summary>
        protected static double LineExtraYOffset = 3.0;
        /// <summary>
        /// Static, so one setting applies to every mapper and to the static ToString methods; it is
        /// passed to GetClippedVonDatum and GetClippedBisDatum wherever residence dates are written
        /// or formatted.
        /// </summary>
        public static bool WohnsitzModeMAD = false;
        /// <summary>
        /// Times regular and italic fonts for the current document, rebuilt whenever Form is
        /// assigned; used as fallbacks when a field has no font of its own.
        /// </summary>
        private Font normalFont;
        private Font italicFont;

        private Form _form;
        /// <summary>
        /// Fonts belong to a single PDF document, so assigning a form creates new Times fonts bound
        /// to value.Document; assigning null drops them as well, after which the text-drawing
        /// methods have no fallback font.
        /// </summary>
        public Form Form
        {
            get { return _form; }
            set
            {
                _form = value;
                if (value != null)
                {
                    normalFont = new StandardType1Font(value.Document, StandardType1Font.FamilyEnum.Times, bold: false, italic: false);
                    italicFont = new StandardType1Font(value.Document, StandardType1Font.FamilyEnum.Times, bold: false, italic: true);
                }
                else
                {
                    normalFont = null;
                    italicFont = null;
                }

            }
        }

        /// <summary>
        /// Model being mapped; Close sets it to null.
        /// </summary>
        protected IModel model;
        /// <summary>
        /// Holds items whose text did not fit into their fields; derived mappers fill it through
        /// the SetField and SetList overloads.
        /// </summary>
        public List<IReportListItem> Ueberschuss { get; set; }

        /// <summary>
        /// Only the model reference is released; Form and the fonts stay as they are.
        /// </summary>
        public void Close()
        {
            model = null;
        }

        protected string GetTemplate(string fileName, Mode mode)
        {
            return GetTemplatePath(fileName, mode);
        }

        /// <summary>
        /// Resolves the template inside a Templates folder next to the assembly that holds
        /// FormMapper. The file name is a composite format string whose {0} is replaced by the
        /// mode, so "Form_{0}.pdf" with a mode that prints as "A" becomes ...\Templates\Form_A.pdf.
        /// </summary>
        internal static string GetTemplatePath(string fileName, Mode mode)
        {
            string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(FormMapper)).Location);
            return Path.Combine(Path.Combine(path, "Templates"), string.Format(fileName, mode));
        }

        /// <summary>
        /// Does nothing when either value or suffix is null or empty. The barcode text is the value
        /// and suffix between asterisks, so "123" and "A" give "*123A*". The template needs a
        /// KopfFormBarcode field, because its default-appearance font size is used as the barcode
        /// text size.
        /// </summary>
        protected void SetBarcode(string value, string suffix)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(suffix)) return;
            string barcodeContent = string.Format("*{0}{1}*", value, suffix);
            PdfName fontName;
            double fontSize;
            GetField("KopfFormBarcode").GetFont(out fontName, out fontSize);

            // The generated image stream is disposed once it has been drawn; SetImageField caps
            // the drawn size at 14.855 by 1.61 cm and centres it in the field.
            using (Stream image = ReportUtils.TextToBarcodeJpegImageStream(barcodeContent, (float)fontSize, 600))
                SetImageField(FieldID.KopfFormBarcode, 0, image, new SizeF(14.855f, 1.61f));
        }

        /// <summary>
        /// Removes the first page of the form's document; any exception, including one for an empty
        /// page list, is logged instead of thrown.
        /// </summary>
        protected void RemoveDeckblatt()
        {
            try
            {
                Form.BaseObject.File.Document.Pages.Remove(Form.BaseObject.File.Document.Pages.FirstOrDefault());
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Missing fields return null after a warning, and the setters below treat null as "nothing
        /// to write" and report no overflow.
        /// </summary>
        protected Field GetField(string id)
        {
            var field = Form.Fields[id];
            if (field != null)
            {
                return field;
            }
            logger.Warn("Field {0} not found in AcroForm", id);
            return null;
        }

        /// <summary>
        /// Builds the name of a numbered slot: an index of 0 or 1 uses the bare field name, higher
        /// indexes append "_" and the index, so KinderName with 1 is "KinderName" and with 3 is
        /// "KinderName_3".
        /// </summary>
        protected Field GetField(FieldID ff, int idx)
        {
            string indx = (idx > 1) ? "_" + idx : "";
            return GetField(ff.ToString() + indx);
        }

        /// <summary>
        /// FormExpression evaluates the lambda and supplies the value, the DocumentId and the
        /// DisplayName used when recording overflow. The extra strings are joined with ", " and
        /// appended after the value; on overflow the full joined text is recorded as an
        /// UeberlaufItem.
        /// </summary>
        protected void SetFieldByExpression(FieldID ff, List<IReportListItem> ueberschuss, Expression<Func<string>> exp, params string[] s)
        {
            FormExpression<string> fe = new FormExpression<string>(exp);

            string str = CSUtils.Join(", ", s);

            string str1 = CSUtils.Join(", ", fe.Value, str).Trim();
            if (SetField(ff, str1))
            {
                ueberschuss.Add(new UeberlaufItem(fe.DocumentId, fe.DisplayName, str1));
            }
        }

        /// <summary>
        /// Same as SetFieldByExpression but drawn as multiline text with 20 points cut from the
        /// right edge; SetMultilineField draws no overflow image, it only reports that the text did
        /// not fit.
        /// </summary>
        protected void SetMultilineFieldByExpression(FieldID ff, List<IReportListItem> ueberschuss, Expression<Func<string>> exp, params string[] s)
        {
            var fe = new FormExpression<string>(exp);
            string str = CSUtils.Join(", ", s);

            string value = CSUtils.Join(", ", fe.Value, str).Trim();
            if (SetMultilineField(ff, 0, value, true))
            {
                ueberschuss.Add(new UeberlaufItem(fe.DocumentId, fe.DisplayName, value));
            }
        }

        /// <summary>
        /// Joins the parts with ", ", trims and assigns the result as the field value, then
        /// measures it with CheckUeberlauf. When the text does not fit, the overflow image is drawn
        /// over the field and true is returned so the caller can store the full text elsewhere. A
        /// null array or a missing field leaves the form unchanged and returns false.
        /// </summary>
        protected bool SetField(FieldID ff, params string[] s)
        {
            Field field = GetField(ff.ToString());
            if (field != null && s != null)
            {
                field.Value = CSUtils.Join(", ", s).Trim();
                bool ueberlauf = CheckUeberlauf(field);
                if (ueberlauf)
                {
                    SetUeberschussOverlay(field);
                }
                return ueberlauf;
            }
            return false;
        }

        /// <summary>
        /// Works like SetField but appends " ." to a non-empty value, so "Berlin" is written as
        /// "Berlin ."; overflow is measured on the text including that suffix.
        /// </summary>
        protected bool SetPhraseEndField(FieldID ff, params string[] s)
        {
            Field field = GetField(ff.ToString());
            if (field != null && s != null)
            {
                field.Value = CSUtils.Join(", ", s).Trim();

                if (!string.IsNullOrEmpty(field.Value.ToString()))
                {
                    field.Value = $"{field.Value.ToString()} .";
                }
                bool ueberlauf = CheckUeberlauf(field);
                if (ueberlauf)
                {
                    SetUeberschussOverlay(field);
                }
                return ueberlauf;
            }
            return false;
        }

        /// <summary>
        /// Indexed variant for list slots; the index is resolved by GetField(ff, idx), so 0 and 1
        /// address the same unsuffixed field.
        /// </summary>
        protected bool SetField(FieldID ff, int idx, params string[] s)
        {
            Field field = GetField(ff, idx);
            if (field != null && s != null)
            {
                field.Value = CSUtils.Join(", ", s).Trim();
                bool ueberlauf = CheckUeberlauf(field);
                if (ueberlauf)
                {
                    SetUeberschussOverlay(field);
                }
                return ueberlauf;
            }
            return false;
        }

        /// <summary>
        /// A true value writes CHECKBOX_YES; false and null pass a null string instead.
        /// </summary>
        protected void SetField(FieldID ff, bool? b)
        {
            SetField(ff, GetBoolValue(b));
        }

        /// <summary>
        /// A null date leaves the field untouched rather than clearing it; the text comes from the
        /// DateTime formatter registered in RegisterFormatter.
        /// </summary>
        protected void SetField(FieldID ff, DateTime? dt)
        {
            if (dt.HasValue)
            {
                SetField(ff, Formatter.Instance.Format(dt, Formatter.FormatKind.Short));
            }
        }

        protected void SetPhraseEndField(FieldID ff, DateTime? dt)
        {
            if (dt.HasValue)
            {
                SetPhraseEndField(ff, Formatter.Instance.Format(dt, Formatter.FormatKind.Short));
            }
        }

        /// <summary>
        /// A null YearMonth leaves the field untouched; otherwise the short YearMonth form is
        /// written.
        /// </summary>
        protected void SetField(FieldID ff, YearMonth? ym)
        {
            if (ym.HasValue)
            {
                SetField(ff, Formatter.Instance.Format(ym, Formatter.FormatKind.Short));
            }
        }

        /// <summary>
        /// A null list writes nothing. Empty name entries are skipped by GetFruehereNamen; on
        /// overflow the document id comes from docId or, when that is null, from the first list
        /// item, and an empty list gives "" through GetDocumentId.
        /// </summary>
        protected void SetField(FieldID ff, List<FruehererNameItem> l, List<IReportListItem> ueberschuss, string docId = null)
        {
            if (l == null)
            {
                return;
            }
            var str = GetFruehereNamen(l);
            if (SetField(ff, str))
            {
                ueberschuss.Add(new UeberlaufItem(docId ?? GetDocumentId(l.FirstOrDefault()), Resources.propname_FruehererNamen, str));
            }
        }

        /// <summary>
        /// Writes earlier names followed by earlier first names in full form; a null docId is
        /// recorded as an empty document id on overflow.
        /// </summary>
        protected void SetField(FieldID ff, List<FruehererNameItem> lfn, List<FruehererVornameItem> lfvn, List<IReportListItem> ueberschuss, string docId)
        {
            var str = GetFruehereNamen(lfn);
            var str2 = GetFruehereVornamen(lfvn, Formatter.FormatKind.Full);

            var str1 = CSUtils.Join(", ", str, str2);
            if (SetField(ff, str1))
            {
                ueberschuss.Add(new UeberlaufItem(docId ?? "", Resources.const_FruehereNamenVornamen, str1));
            }
        }

        /// <summary>
        /// Writes the call name first and the other first names after it, then underlines the
        /// characters of the call name in the field's appearance. The overflow record shows the
        /// call name with its label suffix from GetRufname, for example "Anna (label), Maria".
        /// </summary>
        protected void SetField(FieldID ff, string rufname, List<VornameItem> l, List<IReportListItem> ueberschuss, string docId)
        {
            var str = GetWeitereVornamen(l);
            if (SetField(ff, rufname, str))
            {
                ueberschuss.Add(new UeberlaufItem(docId ?? GetDocumentId(l.FirstOrDefault()), Resources.propname_PersonalienCommonModel_AlleVornamen, CSUtils.Join(", ", GetRufname(rufname), str)));
            }

            if (!string.IsNullOrEmpty(rufname))
            {
                // Positions 0 to Length-1 cover exactly the call name, which starts the field text
                // because it is the first part passed to SetField.
                UnderlineFieldText(GetField(ff.ToString()), 0, rufname.Length - 1);
            }
        }

        /// <summary>
        /// Indexed form used by the child and further-person lists; it returns the overflow flag so
        /// those lists can decide whether to record the whole item.
        /// </summary>
        protected bool SetField(FieldID ff, int idx, string rufname, List<VornameItem> l)
        {
            var res = SetField(ff, idx, rufname, GetWeitereVornamen(l));
            if (!string.IsNullOrEmpty(rufname))
            {
                UnderlineFieldText(GetField(ff, idx), 0, rufname.Length - 1);
            }

            return res;
        }

        /// <summary>
        /// Draws underlines into a field's existing normal appearance. The from and to values are
        /// inclusive character positions; the appearance content is read back with TextExtractor,
        /// the glyph boxes of the first text area are walked, the boxes inside the range are joined
        /// line by line, and a 0.5 point line is stroked along the bottom of each joined box. A
        /// field without appearance or extracted text stays unchanged.
        /// </summary>
        protected void UnderlineFieldText(Field field, int from, int to)
        {
            if (field == null) return;
            if (to < from) return;

            Widget widget = field.Widgets[0];
            FormXObject normalApp = null;
            normalApp = widget.Appearance.Normal[null];
            if (normalApp != null)
            {
                PrimitiveComposer composer = new PrimitiveComposer(normalApp);
                var titlesByBox = new TextExtractor().Extract(composer.Scanner.ContentContext);
                if (titlesByBox.Count > 0)
                {
                    var textBlock = titlesByBox.Values.First();
                    // Number of glyphs still to underline; from 0 and to 4 give 5.
                    int realTo = to - from + 1;
                    // For each further extracted line that begins at or before position to, one
                    // more is added to realTo, so the count allows one extra position for every
                    // line break inside the range.
                    if (textBlock.Count > 1) // incase the textBlock contains a linebreak
                    {
                        int startPos = textBlock[0].TextChars.Count - 1;
                        for (int i = 1; i < textBlock.Count; i++)
                        {
                            if (startPos > to)
                            {
                                break;
                            }

                            realTo++;
                            startPos += textBlock[i].TextChars.Count;
                        }
                    }

                    // Positions are counted across all lines together; glyphs before from are
                    // skipped, and both loops stop once realTo reaches zero.
                    int currentpos = 0;
                    RectangleF? currentRect = null;
                    for (int i = 0; i < textBlock.Count && realTo > 0; i++)
                    {
                        var title = textBlock[i];
                        for (int j = 0; j < title.TextChars.Count && realTo > 0; j++, currentpos++)
                        {
                            if (currentpos < from) continue;
                            var rect = title.TextChars[j].Box;

                            if (currentRect.HasValue)
                            {
                                currentRect = RectangleF.Union(currentRect.Value, rect);
                            }
                            else
                            {
                                currentRect = rect;
                            }
                            realTo--;
                        }

                        // One underline per line, drawn along the bottom edge of the union box;
                        // the box is reset after each line so no stroke reaches from the end of
                        // one line to the start of the next.
                        if (currentRect.HasValue)
                        {
                            PointF[] points = new PointF[]
                            {
                                new PointF(currentRect.Value.Left, currentRect.Value.Bottom),
                                new PointF(currentRect.Value.Right, currentRect.Value.Bottom)
                            };

                            // The local graphics state keeps the 0.5 line width from affecting
                            // content drawn later, and Flush writes the new operations into the
                            // appearance stream.
                            composer.BeginLocalState();
                            composer.SetLineWidth(0.5);
                            composer.DrawPolyline(points);
                            composer.Stroke();
                            composer.End();
                            composer.Flush();
                        }
                        currentRect = null;
                    }
                }
            }
        }

        /// <summary>
        /// Draws a list of formatted spans into the field's normal appearance, one span per line,
        /// instead of setting the field value. It returns false without drawing when the field is
        /// missing or there are no spans, and true when a line did not fit, which also stops
        /// drawing. Spans marked as underlined are underlined afterwards from their character
        /// positions.
        /// </summary>
        protected bool SetFormatedText(FieldID ff, int idx, FormattedText ft, XAlignmentEnum xAlingment = XAlignmentEnum.Right)
        {
            Field field = GetField(ff, idx);
            bool ueberlauf = false;
            if (field == null || ft.Count == 0)
            {
                return ueberlauf;
            }
            Widget widget = field.Widgets[0];
            FormXObject normalApp = null;
            normalApp = widget.Appearance.Normal[null];
            if (normalApp == null)
            {
                // A widget without a normal appearance gets an empty one the size of its box, so
                // there is always a stream to draw into.
                normalApp = widget.Appearance.Normal[null] = new FormXObject(field.Document, widget.Box.Size);
            }
            if (normalApp != null)
            {
                PrimitiveComposer baseComposer = new PrimitiveComposer(normalApp);
                Font fieldNormalFont = normalFont;
                Font fieldItalicFont = italicFont;
                double fontSize;
                // GetFont reports whether the field's default appearance names a font and gives
                // its resource name and size.
                bool gotFont = field.GetFont(out var fieldNormalFontName, out fontSize);

                // Fallback normal when ff has no font defined
                if (gotFont)
                {
                    // The named font is looked up in the AcroForm resources; its BaseFont name
                    // then selects a fontMapping entry whose italic face can stand in for italic
                    // spans.
                    fieldNormalFont = field.Document.Form.Resources.Fonts[fieldNormalFontName];
                    var baseFont = (PdfName)fieldNormalFont.BaseDataObject[PdfName.BaseFont];
                    var map = fontMapping.Where(x => x.NormalName.Equals(baseFont.StringValue)).FirstOrDefault();
                    if (map != null)
                    {
                        var path = map.FileName;
                        var name = new PdfName(map.ItalicName);
                        Font loadedItalicFont;
                        // The italic font is kept in the document's resources under its mapped
                        // name, so only the first call loads the file; when loading fails the
                        // error is logged and the Times italic stays in use.
                        if (!field.Document.Resources.Fonts.TryGetValue(name, out loadedItalicFont))
                        {
                            try
                            {
                                loadedItalicFont = Font.Get(field.Document, path);
                                if (loadedItalicFont != null)
                                {
                                    field.Document.Resources.Fonts.Add(name, loadedItalicFont);
                                }
                            }
                            catch (Exception ex) { logger.Error(ex, $"Failed to load font {path}"); }

                        }
                        if(loadedItalicFont != null)
                        {
                            fieldItalicFont = loadedItalicFont;
                        }
                    }
                }

                // Chooses the italic or regular font for each span; without a field font every
                // span is set at FONTSIZE.
                Action<Span> setComposerFont = delegate(Span x)
                {
                    Font font = x.IsItalic ? fieldItalicFont : fieldNormalFont;
                    if (gotFont)
                    {
                        baseComposer.SetFont(font, fontSize);
                    }
                    else
                    {
                        baseComposer.SetFont(font, FONTSIZE);
                        fontSize = FONTSIZE;
                    }
                    
                };

                // The layout below needs a size before any span is drawn, so the fallback size is
                // set here as well.
                if (!gotFont)
                {
                    fontSize = FONTSIZE;
                }

                // Centres the text block vertically, never above the top: a 40 point high box with
                // 2 spans at size 9 gives (40 - 18) / 2 = 11, while 5 spans give a negative value
                // that is clamped to 0.
                var textYOffset = (float)Math.Max(0, (field.Widgets[0].Box.Height - (ft.Count * fontSize)) / 2);
                // After the offset below, the block starts at x 0 and y textYOffset + 2 in the
                // appearance's own coordinates, because the box is shifted by the widget's X and
                // Y.
                var blockTop = field.Widgets[0].Box.Top + textYOffset + 2;
                var blockWidth = field.Widgets[0].Box.Width;
                var blockHeight = field.Widgets[0].Box.Height;
                RectangleF box = new RectangleF(field.Widgets[0].Box.Left, blockTop, blockWidth, blockHeight);
                box.Offset(-field.Widgets[0].Box.X, -field.Widgets[0].Box.Y);
                // Height used for blank lines, 3.7 points below the font size, so size 9 gives 5.3
                // points.
                SizeF emptyLine = new SizeF(0, (float)fontSize - 3.7f);
                BlockComposer composer = new BlockComposer(baseComposer);
                composer.Begin(box, xAlingment, YAlignmentEnum.Top);
                // Hyphenation is turned off so words are not split across lines.
                composer.Hyphenation = false;
                for (int idxFt = 0; idxFt < ft.Count; idxFt++)
                {
                    // Every span except the last ends with a newline, so each span becomes its own
                    // line in the block.
                    string linetext = ft[idxFt].Text + (idxFt < (ft.Count - 1) ? Environment.NewLine : "");
                    setComposerFont(ft[idxFt]);

                    // Whitespace-only spans become a short vertical break instead of text.
                    if (string.IsNullOrWhiteSpace(linetext))
                    {
                        composer.ShowBreak(emptyLine);
                        continue;
                    }
                    // A line that begins with a space first gets a 0.1 point wide break, moved up
                    // 2 points on every line after the first.
                    bool needsOffset = linetext.StartsWith(" ");
                    if (needsOffset)
                    {
                        composer.ShowBreak(new SizeF(0.1f, (idxFt == 0 ? 0f : -2f)));
                    }

                    // ShowText returns how many characters it placed; fewer than the line length
                    // means the box is full, so the overflow flag is set and the remaining spans
                    // are not drawn.
                    if(composer.ShowText(linetext, new Length(LineExtraYOffset, Length.UnitModeEnum.Absolute)) < linetext.Length)
                    {
                        ueberlauf = true;
                        break;
                    }
                }

                // Closes the block and writes the composed operations into the appearance stream.
                composer.End();
                baseComposer.Stroke();
                baseComposer.Flush();
            }


            // underlines
            int from = 0;
            // Each span's range starts at the previous span's end. With Environment.NewLine as
            // "\r\n", spans "Ab" and "Cd" give "Ab\r" of length 3 and the range -1 to 2, then "Cd"
            // with the range 2 to 4.
            int to = -1;
            for (int i = 0; i < ft.Count; i++)
            {
                string s = ft[i].Text + (i < (ft.Count - 1) ? Environment.NewLine : "");
                s = s.TrimEnd(new[] { '\n' });
                from = to;
                to = to + s.Length;
                if (ft[i].IsUnderline)
                {
                    UnderlineFieldText(field, from, to);
                }
            }

            return ueberlauf;
        }

        /// <summary>
        /// Draws text with the Times regular font into the field's normal appearance, one line per
        /// Environment.NewLine in the content, and returns true when a line did not fit. Null or
        /// empty content and missing fields return false without drawing. When reduceWidth is set
        /// the text block ends 20 points before the right edge; no overflow image is drawn here.
        /// </summary>
        protected bool SetMultilineField(FieldID ff, int idx, string content, bool reduceWidth)
        {
            Field field = GetField(ff, idx);
            bool ueberlauf = false;
            if (field != null && !string.IsNullOrEmpty(content))
            {
                Widget widget = field.Widgets[0];
                FormXObject normalApp = null;
                normalApp = widget.Appearance.Normal[null];
                if (normalApp == null)
                {
                    normalApp = widget.Appearance.Normal[null] = new FormXObject(field.Document, widget.Box.Size);
                }
                if (normalApp != null)
                {
                    PrimitiveComposer baseComposer = new PrimitiveComposer(normalApp);
                    double fontSize;
                    // The field's font only supplies the size; the glyphs always come from the
                    // Times font created in the Form setter.
                    bool gotFont = field.GetFont(out var fieldFontName, out fontSize);

                    // Fallback normal when ff has no font defined
                    if (gotFont)
                    {
                        baseComposer.SetFont(normalFont, fontSize);
                    }
                    else
                    {
                        baseComposer.SetFont(normalFont, FONTSIZE);
                        fontSize = FONTSIZE;
                    }

                    var blockTop = field.Widgets[0].Box.Top + 2;
                    var blockWidth = field.Widgets[0].Box.Width - (reduceWidth ? 20 : 0);
                    var blockHeight = field.Widgets[0].Box.Height;
                    RectangleF box = new RectangleF(field.Widgets[0].Box.Left, blockTop, blockWidth, blockHeight);
                    box.Offset(-field.Widgets[0].Box.X, -field.Widgets[0].Box.Y);
                    // Splitting keeps empty entries, so consecutive newlines produce blank lines
                    // of the reduced emptyLine height.
                    string[] linetexts = content.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    SizeF emptyLine = new SizeF(0, (float)fontSize - 3.7f);
                    BlockComposer composer = new BlockComposer(baseComposer);
                    composer.Begin(box, XAlignmentEnum.Left, YAlignmentEnum.Top);
                    composer.Hyphenation = false;
                    for (int i = 0; i < linetexts.Length; i++)
                    {
                        string linetext = linetexts[i] + (i < (linetexts.Length - 1) ? Environment.NewLine : "");
                        if (string.IsNullOrWhiteSpace(linetext))
                        {
                            composer.ShowBreak(emptyLine);
                            continue;
                        }
                        // Same leading-space handling as in SetFormatedText: a 0.1 point break,
                        // moved up 2 points after the first line.
                        bool needsOffset = linetext.StartsWith(" ");
                        if (needsOffset)
                        {
                            composer.ShowBreak(new SizeF(0.1f, (i == 0 ? 0f : -2f)));
                        }

                        // Stops at the first line that does not fit completely, so later lines are
                        // not drawn.
                        if (composer.ShowText(linetext, new Length(LineExtraYOffset, Length.UnitModeEnum.Absolute)) < linetext.Length)
                        {
                            ueberlauf = true;
                            break;
                        }
                    }

                    composer.End();
                    baseComposer.Stroke();
                    baseComposer.Flush();
                }
            }

            return ueberlauf;
        }

        /// <summary>
        /// Opens the file read-only while allowing other readers, and closes it after drawing.
        /// </summary>
        protected void SetImageField(FieldID ff, int idx, string imageFileName, SizeF? sz = null)
        {
            using (Stream imageStream = File.Open(imageFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                SetImageField(ff, idx, imageStream, sz);
        }

        /// <summary>
        /// Draws an image into the field's normal appearance on top of any existing content.
        /// Without a size the target is the whole widget box; with a size in centimetres the target
        /// is converted to points, capped at the box size and centred. The image's own size is then
        /// fitted into the target by GeomUtils.Scale. A missing field or a null stream draws
        /// nothing.
        /// </summary>
        protected void SetImageField(FieldID ff, int idx, Stream imageStream, SizeF? sz = null)
        {
            Field field = GetField(ff, idx);
            if (field != null && imageStream != null)
            {
                Widget widget = field.Widgets[0];
                FormXObject normalApp = null;
                normalApp = widget.Appearance.Normal[null];
                if (normalApp == null)
                {
                    normalApp = widget.Appearance.Normal[null] = new FormXObject(field.Document, widget.Box.Size);
                }
                if (normalApp != null)
                {
                    PrimitiveComposer baseComposer = new PrimitiveComposer(normalApp);
                    RectangleF imageRect = widget.Box;
                    imageRect.Offset(-field.Widgets[0].Box.X, -field.Widgets[0].Box.Y);
                    if (sz.HasValue)
                    {
                        // 14.855 cm converts to about 421.1 points and 1.61 cm to about 45.6
                        // points; a smaller box caps each value at the box width or height.
                        double imgW = Cm2SpaceUnits(sz.Value.Width);
                        double imgH = Cm2SpaceUnits(sz.Value.Height);
                        imgW = Math.Min(imageRect.Width, imgW);
                        imgH = Math.Min(imageRect.Height, imgH);
                        imageRect = new RectangleF((float)((imageRect.Width - imgW) / 2), (float)((imageRect.Height - imgH) / 2), (float)imgW, (float)imgH);
                    }

                    XObject img = Image.Get(imageStream).ToXObject(field.Document);
                    baseComposer.BeginLocalState();
                    SizeF sizeF = GeomUtils.Scale(img.Size, imageRect.Size);
                    baseComposer.ShowXObject(img, imageRect.Location, sizeF);
                    baseComposer.Stroke();
                    baseComposer.Flush();
                }
            }
        }

        /// <summary>
        /// Looks up a numbered slot and draws the overflow image into it; the default index 0
        /// addresses the unsuffixed field.
        /// </summary>
        protected void SetUeberschussOverlay(FieldID ff, int idx = 0)
        {
            Field field = GetField(ff, idx);
            SetUeberschussOverlay(field);
        }

        /// <summary>
        /// Loads the embedded image named "usw.jpg" from the Images folder under ReportService's
        /// namespace in the executing assembly and draws it into the field's appearance. The
        /// image's pixel width and height are used as its size in points, capped at the box size.
        /// It is placed at an offset of box width minus image width and box height minus image
        /// height, so it sits in the far corner of the box. A missing field or resource draws
        /// nothing.
        /// </summary>
        protected void SetUeberschussOverlay(Field field)
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            string resName = $"{typeof(ReportService).Namespace}.Images.{"usw.jpg"}";
            using (var stream = ass.GetManifestResourceStream(resName))
            {
                if (field != null && stream != null)
                {
                    Widget widget = field.Widgets[0];
                    FormXObject normalApp = null;
                    normalApp = widget.Appearance.Normal[null];
                    if (normalApp == null)
                    {
                        normalApp = widget.Appearance.Normal[null] = new FormXObject(field.Document, widget.Box.Size);
                    }
                    if (normalApp != null)
                    {
                        PrimitiveComposer baseComposer = new PrimitiveComposer(normalApp);
                        RectangleF imageRect = widget.Box;
                        imageRect.Offset(-field.Widgets[0].Box.X, -field.Widgets[0].Box.Y);
                        var bmp = Image.Get(stream);
                        XObject img = bmp.ToXObject(field.Document);
                        double imgW = bmp.Width;
                        double imgH = bmp.Height;
                        imgW = Math.Min(imageRect.Width, imgW);
                        imgH = Math.Min(imageRect.Height, imgH);
                        imageRect = new RectangleF((imageRect.Width - (float)imgW), (imageRect.Height - (float)imgH), (float)imgW, (float)imgH);
                        baseComposer.BeginLocalState();
                        SizeF sizeF = GeomUtils.Scale(img.Size, imageRect.Size);
                        baseComposer.ShowXObject(img, imageRect.Location, sizeF);
                        baseComposer.Stroke();
                        baseComposer.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Earlier first names are written in short form, which leaves out the label suffix added
        /// in other formats.
        /// </summary>
        protected void SetField(FieldID ff, List<FruehererVornameItem> l, List<IReportListItem> ueberschuss, string docId = null)
        {
            if (l == null)
            {
                return;
            }
            var str = GetFruehereVornamen(l, Formatter.FormatKind.Short);
            if (SetField(ff, str))
            {
                ueberschuss.Add(new UeberlaufItem(docId ?? GetDocumentId(l.FirstOrDefault()), Resources.propname_FruehererVornamen, str));
            }
        }

        /// <summary>
        /// Nationalities are formatted in full and separated by ", ", with none after the element
        /// that equals the last one; a null or empty list writes an empty string. The overflow
        /// label depends on aktuell, so the same method serves current and former nationalities.
        /// </summary>
        protected void SetField(FieldID ff, List<NationalityItem> l, List<IReportListItem> ueberschuss, bool aktuell = true)
        {
            string str = "";
            if (l != null && l.Count > 0)
            {
                var lastItem = l.Last();
                foreach (NationalityItem item in l)
                {
                    str += Formatter.Instance.Format(item, Formatter.FormatKind.Full);
                    if (!item.Equals(lastItem))
                    {
                        str += ", ";
                    }
                }
            }
            if (SetField(ff, str))
            {
                string label = aktuell ? Resources.propname_NationalityItem_Nationality : Resources.propname_NationalityItem_Fruehere_Nationality;
                ueberschuss.Add(new UeberlaufItem(GetDocumentId(l.FirstOrDefault()), label, str));
            }
        }

        /// <summary>
        /// Writes the first anzahl residences into slots 1 to anzahl and moves the rest to
        /// fortsetzung. Partner entries show the stored dates, while the person's own entries show
        /// dates clipped according to WohnsitzModeMAD. Only the address decides overflow, and an
        /// overflowing item goes to ueberschuss as it is.
        /// </summary>
        protected void SetList(List<WohnsitzDeutschlandItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss, bool partner = false)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var wd in l)
            {
                idx++;
                bool ueberlauf = false;
                if (idx <= anzahl)
                {

                    if (partner)
                    { 
                        SetField(FieldID.PartnerWohnsitzDauerVon, idx, Formatter.Instance.Format(wd.VonDatum, Formatter.FormatKind.Short));
                        SetField(FieldID.PartnerWohnsitzDauerBis, idx, Formatter.Instance.Format(wd.BisDatum, Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.PartnerWohnsitzAdresse, idx, Formatter.Instance.Format(wd, Formatter.FormatKind.Short));
                        // Hauptwohnung is nullable: true ticks Ja, false ticks Nein, and null
                        // leaves both boxes empty because the negation of null is null.
                        SetField(FieldID.PartnerWohnsitzHauptwohnungJa, idx, GetBoolValue(wd.Hauptwohnung));
                        SetField(FieldID.PartnerWohnsitzHauptwohnungNein, idx, GetBoolValue(!wd.Hauptwohnung));
                    }
                    else
                    {
                        SetField(FieldID.WohnsitzDauerVon, idx, Formatter.Instance.Format(wd.GetClippedVonDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzDauerBis, idx, Formatter.Instance.Format(wd.GetClippedBisDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.WohnsitzAdresse, idx, Formatter.Instance.Format(wd, Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzHauptwohnungJa, idx, GetBoolValue(wd.Hauptwohnung));
                        SetField(FieldID.WohnsitzHauptwohnungNein, idx, GetBoolValue(!wd.Hauptwohnung));
                    }

                    if (ueberlauf)
                    {
                        ueberschuss.Add(wd);
                    }
                }
                else
                {
                    fortsetzung.Add(wd);
                }
            }
        }

        /// <summary>
        /// Foreign residences follow the same slot and fortsetzung rules; the single | instead of
        /// || makes sure the Anlass field is written even when the address already overflowed.
        /// </summary>
        protected void SetList(List<WohnsitzAuslandItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss, bool partner = false)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var wd in l)
            {
                idx++;
                bool ueberlauf = false;
                if (idx <= anzahl)
                {
                    if (partner) 
                    { 
                        SetField(FieldID.PartnerWohnsitzAuslandDauerVon, idx, Formatter.Instance.Format(wd.VonDatum, Formatter.FormatKind.Short));
                        SetField(FieldID.PartnerWohnsitzAuslandDauerBis, idx, Formatter.Instance.Format(wd.BisDatum, Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.PartnerWohnsitzAuslandAdresse, idx, Formatter.Instance.Format(wd, Formatter.FormatKind.Short))
                                    | SetField(FieldID.PartnerWohnsitzAuslandAnlass, idx, wd.AnlassDesAufenthalts);
                    }
                    else
                    {
                        SetField(FieldID.WohnsitzAuslandDauerVon, idx, Formatter.Instance.Format(wd.GetClippedVonDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzAuslandDauerBis, idx, Formatter.Instance.Format(wd.GetClippedBisDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.WohnsitzAuslandAdresse, idx, Formatter.Instance.Format(wd, Formatter.FormatKind.Short))
                                    | SetField(FieldID.WohnsitzAuslandAnlass, idx, wd.AnlassDesAufenthalts);
                    }

                    if (ueberlauf)
                    {
                        ueberschuss.Add(wd);
                    }
                }
                else
                {
                    fortsetzung.Add(wd);
                }
            }
        }

        /// <summary>
        /// Field identifiers are built from the prefix, so "PartnerWohnsitzAusland" with "DauerVon"
        /// gives FieldID.PartnerWohnsitzAuslandDauerVon. Enum.Parse throws when a combination does
        /// not exist in FieldID, so the prefix must match all four suffixes. Dates are always
        /// clipped according to WohnsitzModeMAD here.
        /// </summary>
        protected void SetList(List<WohnsitzAuslandItem> l, string prefix, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var wa in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    var datumVon = wa.GetClippedVonDatum(WohnsitzModeMAD);
                    var datumBis = wa.GetClippedBisDatum(WohnsitzModeMAD);

                    SetField((FieldID)Enum.Parse(typeof(FieldID), prefix + "DauerVon"), idx, Formatter.Instance.Format(datumVon, Formatter.FormatKind.Short));
                    SetField((FieldID)Enum.Parse(typeof(FieldID), prefix + "DauerBis"), idx, Formatter.Instance.Format(datumBis, Formatter.FormatKind.Short));

                    bool ueberlauf = SetField((FieldID)Enum.Parse(typeof(FieldID), prefix + "Adresse"), idx, Formatter.Instance.Format(wa, Formatter.FormatKind.Short))
                                     | SetField((FieldID)Enum.Parse(typeof(FieldID), prefix + "Anlass"), idx, wa.AnlassDesAufenthalts);
                    if (ueberlauf)
                    {
                        ueberschuss.Add(wa);
                    }
                }
                else
                {
                    fortsetzung.Add(wa);
                }
            }
        }

        /// <summary>
        /// Each child in the first anzahl slots fills relation, name with earlier names, first
        /// names with the underlined call name, birth details and nationalities, and the "lives
        /// with" box; the | operator makes every field be written even after one overflowed. A
        /// missing birth date prints as empty text. Remaining children go to fortsetzung.
        /// </summary>
        protected void SetList(List<KindModel> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var kind in l)
            {
                idx++;
                bool ueberlauf = false;
                if (idx <= anzahl)
                {
                    ueberlauf = SetField(FieldID.KinderStatus, idx, ResourceManager.GetEnumValueText(kind.Beziehung))
                        | SetField(FieldID.KinderName, idx, kind.Name, GetFruehereNamen(kind.FruehereNamen))
                        | SetField(FieldID.KinderVorname, idx, kind.Rufname, kind.WeitereVornamen)
                        | SetField(FieldID.KinderGeburtsdatum, idx, $"{kind.GeburtsDatum:dd.MM.yyyy}", kind.Geburtsort, kind.Geburtskreis, kind.Geburtsbundesland?.Key?.ToUpper(), kind.GeburtsstaatText)
                        | SetField(FieldID.KinderStaatsangehoerigkeiten, idx, GetStaatsangehoerigkeiten(kind.Staatsangehoerigkeiten))
                        | SetField(FieldID.KinderWohntBeiBP, idx, GetBoolValue(kind.WohntBeiBP))
                        ;

                    // Gender boxes are set separately and do not take part in the overflow
                    // decision.
                    SetField(FieldID.KinderGeschlechtMaennlich, idx, GetBoolValue(kind.Geschlecht == Sex.Male));
                    SetField(FieldID.KinderGeschlechtWeiblich, idx, GetBoolValue(kind.Geschlecht == Sex.Female));
                    SetField(FieldID.KinderGeschlechtDivers, idx, GetBoolValue(kind.Geschlecht == Sex.Diverse));

                    if (ueberlauf)
                    {
                        ueberschuss.Add(kind);
                    }
                }
                else
                {
                    fortsetzung.Add(kind);
                }
            }
        }

        /// <summary>
        /// Same layout as the child list; the gender boxes are skipped for siblings, which keeps
        /// them empty in the form.
        /// </summary>
        protected void SetList(List<WeiterePersonModel> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var wp in l)
            {
                idx++;
                bool ueberlauf = false;
                if (idx <= anzahl)
                {
                    ueberlauf = SetField(FieldID.WeiterePersonenBeziehung, idx, wp.Beziehung)
                        | SetField(FieldID.WeiterePersonenName, idx, wp.Name, GetFruehereNamen(wp.FruehereNamen))
                        | SetField(FieldID.WeiterePersonenVorname, idx, wp.Rufname, wp.WeitereVornamen)
                        | SetField(FieldID.WeiterePersonenGeburtsdatum, idx, $"{wp.GeburtsDatum:dd.MM.yyyy}", wp.Geburtsort, wp.Geburtskreis, wp.Geburtsbundesland?.Key?.ToUpper(), wp.GeburtsstaatText)
                        | SetField(FieldID.WeiterePersonenStaatsangehoerigkeiten, idx, GetStaatsangehoerigkeiten(wp.Staatsangehoerigkeiten))
                        ;

                    if (!wp.IstGeschwister)
                    {
                        SetField(FieldID.WeiterePersonenGeschlechtMaennlich, idx, GetBoolValue(wp.Geschlecht == Sex.Male));
                        SetField(FieldID.WeiterePersonenGeschlechtWeiblich, idx, GetBoolValue(wp.Geschlecht == Sex.Female));
                        SetField(FieldID.WeiterePersonenGeschlechtDivers, idx, GetBoolValue(wp.Geschlecht == Sex.Diverse));
                    }

                    if (ueberlauf)
                    {
                        ueberschuss.Add(wp);
                    }
                }
                else
                {
                    fortsetzung.Add(wp);
                }
            }
        }

        /// <summary>
        /// Sorts a copy with DatumsBereichComparer, so the caller's list keeps its order. The name
        /// field combines designation, street and number, postcode and town, and country; overflow
        /// in that field or in the activity field sends the whole item to ueberschuss.
        /// </summary>
        protected void SetList(List<AusbildungItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }

            List<AusbildungItem> al = new List<AusbildungItem>(l);
            al.Sort(delegate (AusbildungItem a, AusbildungItem b)
            {
                return DatumsBereichComparer.Compare(a, b);
            });
            int idx = 0;
            foreach (var a in al)
            {
                idx++;
                if (idx <= anzahl)
                {
                    SetField(FieldID.AusbildungDauerVon, idx, Formatter.Instance.Format(a.VonDatum, Formatter.FormatKind.Short));
                    SetField(FieldID.AusbildungDauerBis, idx, Formatter.Instance.Format(a.BisDatum, Formatter.FormatKind.Short));

                    bool ueberlauf = SetField(FieldID.AusbildungBezeichnung, idx, a.NameBezeichnung, a.Strasse + " " + a.Hausnummer, a.Postleitzahl + " " + a.Ort, a.StaatText)
                                  | SetField(FieldID.AusbildungTaetigkeit, idx, a.Taetigkeit);
                    if (ueberlauf)
                    {
                        ueberschuss.Add(a);
                    }
                }
                else
                {
                    fortsetzung.Add(a);
                }
            }
        }

        /// <summary>
        /// Fills every contact person into slot idx without a slot limit or fortsetzung list. Each
        /// property that overflows is recorded separately with a number suffix, so the second
        /// person's name is labelled with " (2.AP)". The document id comes from the item's parent
        /// model.
        /// </summary>
        protected void SetList(List<IAuskunftspersonModel> l, List<IReportListItem> ueberschuss, bool partner = false)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var rp in l)
            {
                idx++;
                string numberInfo = $" ({idx}.AP)";


                if (SetField(partner ? FieldID.PartnerAuskunftspersonName : FieldID.AuskunftspersonName, idx, rp.Name))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_Name + numberInfo, rp.Name) { ParentModel = rp.ParentModel });
                }
                if (SetField(partner ? FieldID.PartnerAuskunftspersonVorname : FieldID.AuskunftspersonVorname, idx, rp.Vornamen))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_Vornamen + numberInfo, rp.Vornamen) { ParentModel = rp.ParentModel });
                }
                string gdString = rp.GeburtsDatum.HasValue ? $"{rp.GeburtsDatum:dd.MM.yyyy}" : "";
                if (SetField(partner ? FieldID.PartnerAuskunftspersonGeburtsdatum : FieldID.AuskunftspersonGeburtsdatum, idx, gdString))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_GeburtsDatum + numberInfo, gdString) { ParentModel = rp.ParentModel });
                }
                // Birth place, district, state text and country are joined into one value; the
                // same text goes into the overflow record.
                string goString = CSUtils.Join(", ", rp.Geburtsort, rp.Geburtskreis, rp.Geburtsbundesland?.Text, rp.GeburtsstaatText);
                if (SetField(partner ? FieldID.PartnerAuskunftspersonGeburtsort : FieldID.AuskunftspersonGeburtsort, idx, goString))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_ReferenzPersonModel_Geburtsort + numberInfo, goString) { ParentModel = rp.ParentModel });
                }
                // Multiline addresses are flattened to one line by joining their trimmed lines
                // with ", ".
                if (SetField(partner ? FieldID.PartnerAuskunftspersonAnschrift : FieldID.AuskunftspersonAnschrift, idx, CSUtils.Join(", ", GetLines(rp.Anschrift))))
                {

                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_Anschrift + numberInfo, CSUtils.Join(", ", GetLines(rp.Anschrift))) { ParentModel = rp.ParentModel });
                }
                if (SetField(partner ? FieldID.PartnerAuskunftspersonBeziehung : FieldID.AuskunftspersonBeziehung, idx, rp.Beziehung))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_Beziehung + numberInfo, rp.Beziehung) { ParentModel = rp.ParentModel });
                }
                if (SetField(partner ? FieldID.PartnerAuskunftspersonTelefon : FieldID.AuskunftspersonTelefon, idx, rp.Telefon))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.ParentModel.DocumentId, Resources.propname_AuskunftspersonModel_Telefon + numberInfo, rp.Telefon) { ParentModel = rp.ParentModel });
                }
            }
        }

        /// <summary>
        /// Sorts a copy with ReiseItem.CompareForReport. The duration field shows "from - to"
        /// through DateToFormattedString with year as default, and only the destination field
        /// decides overflow; the person field is written only when showPerson is set.
        /// </summary>
        protected void SetList(List<ReiseItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss, bool showPerson = false)
        {
            if (l == null)
            {
                return;
            }
            List<ReiseItem> l2 = new List<ReiseItem>(l);
            l2.Sort(ReiseItem.CompareForReport);
            int idx = 0;
            foreach (var a in l2)
            {
                idx++;
                if (idx <= anzahl)
                {

                    SetField(FieldID.ReisenDauer, idx, $"{DateToFormattedString(a.VonDatum, "yyyy", a.VonDatumFormat)} - {DateToFormattedString(a.BisDatum, "yyyy", a.BisDatumFormat)}");

                    bool ueberlauf = SetField(FieldID.ReisenZiel, idx, a.ZielAnlass);

                    if (showPerson)
                    {
                        SetField(FieldID.ReisenVonWem, idx, ResourceManager.GetEnumValueText(a.Person));
                    }

                    if (ueberlauf)
                    {
                        ueberschuss.Add(a);
                    }
                }
                else
                {
                    fortsetzung.Add(a);
                }
            }
        }

        /// <summary>
        /// Marks each list item as Generated or Manually by its Generiert flag and each fortsetzung
        /// item as Continued, then merges both and sorts them by the key from GetDocumentIdToOrder.
        /// The categories are set on the caller's objects. The first anzahl entries are written;
        /// the rest are flagged and go to ueberschuss.
        /// </summary>
        protected void SetList(List<ErgaenzendeAngabenItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            var tmp = new List<IReportListItem>();
            if (l != null)
            {
                foreach (var a in l)
                {
                    a.Category = ((a as ErgaenzendeAngabenItem) != null)
                        ? (((ErgaenzendeAngabenItem)a).Generiert ? ReportListItemCategory.Generated : ReportListItemCategory.Manually)
                        : ReportListItemCategory.Undefined;
                }
            }
            if (fortsetzung != null)
            {
                foreach (var a in fortsetzung)
                {
                    a.Category = ReportListItemCategory.Continued;
                }
            }
            // Null inputs are replaced by empty arrays, so either list may be null.
            tmp.AddRange((IEnumerable<IReportListItem>)fortsetzung ?? new IReportListItem[] { });
            tmp.AddRange((IEnumerable<IReportListItem>)l ?? new IReportListItem[] { });
            // OrderBy is stable, so entries with equal keys keep their order, with fortsetzung
            // items ahead of list items.
            var l2 = tmp.OrderBy(item => GetDocumentIdToOrder(item)).ToList();
            var l3 = new List<IReportListItem>();
            if (l2 != null)
            {
                int idx = 0;
                foreach (var a in l2)
                {
                    idx++;
                    if (idx <= anzahl)
                    {
                        l3.Add(a);
                    }
                    else
                    {
                        a.ReportData.AusErgaenzendenAngaben = true;
                        ueberschuss.Add(a);
                    }
                }
            }

            int idx2 = 0;
            foreach (var ea in l3)
            {
                idx2++;
                string docId = GetDocumentId(ea);
                // A document id stored in ReportData takes precedence over the one derived from
                // the item.
                if (!string.IsNullOrEmpty(ea.ReportData.DocumentId))
                {
                    docId = ea.ReportData.DocumentId;
                }
                MakeZusaetzlicheAngabenDruckDocId(ref docId);
                // The reference column uses full width, while the text column below leaves 20
                // points free on the right.
                SetMultilineField(FieldID.ErgaenzendeAngabenZu, idx2, docId, false);
                string s = Formatter.Instance.Format(ea, Formatter.FormatKind.Full);
                if (!string.IsNullOrEmpty(s))
                {
                    s = s.Trim();
                }
                // An entry whose text overflows is added once, with both flags set, unless it is
                // already in ueberschuss.
                if (SetMultilineField(FieldID.ErgaenzendeAngaben, idx2, s, true))
                {
                    if (!ueberschuss.Contains(ea))
                    {
                        ea.ReportData.AusErgaenzendenAngaben = true;
                        ea.ReportData.InUeberschussNurWegenErgAngUeberlauf = true;
                        ueberschuss.Add(ea);
                    }
                }
            }
        }

        /// <summary>
        /// Reviews are written in date order. Beyond anzahl they go to fortsetzung, or to
        /// ueberschuss when no fortsetzung list is given.
        /// </summary>
        protected void SetList(List<FruehereUeberpruefungItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var a in l.OrderBy(item => item.Datum))
            {
                idx++;
                if (idx <= anzahl)
                {
                    SetField(FieldID.SicherheitsueberpruefungDatum, idx, DateToFormattedString(a.Datum, "yyyy", a.DatumFormat));

                    bool ueberlauf = SetField(FieldID.SicherheitsueberpruefungVon, idx, a.UeberpruefendeStelle)
                        | SetField(FieldID.SicherheitsueberpruefungArt, idx, a.Ueberpruefungsart);

                    if (ueberlauf)
                    {
                        ueberschuss.Add(a);
                    }
                }
                else if (fortsetzung != null)
                {
                    fortsetzung.Add(a);
                }
                else
                {
                    ueberschuss.Add(a);
                }
            }
        }

        /// <summary>
        /// Fills every reference person into slot idx without a slot limit. Each overflowing
        /// property is recorded on its own with a number suffix such as " (1.RP)" and the person's
        /// document id; birth date, gender and contact boxes are not checked for overflow.
        /// </summary>
        protected void SetList(List<IReferenzPersonModel> l, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var rp in l)
            {
                idx++;
                string numberInfo = $" ({idx}.RP)";

                if (SetField(FieldID.RefPersonName, idx, rp.Name))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_Name + numberInfo, rp.Name) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonVorname, idx, rp.Vorname))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_Vorname + numberInfo, rp.Vorname) { ParentModel = rp.ParentModel });
                }
                SetField(FieldID.RefPersonGeburtsdatum, idx, $"{rp.GeburtsDatum:dd.MM.yyyy}");

                SetField(FieldID.RefPersonGeschlechtWeiblich, idx, GetBoolValue(rp.Geschlecht == Sex.Female));
                SetField(FieldID.RefPersonGeschlechtMaennlich, idx, GetBoolValue(rp.Geschlecht == Sex.Male));
                SetField(FieldID.RefPersonGeschlechtDivers, idx, GetBoolValue(rp.Geschlecht == Sex.Diverse));

                string goString = CSUtils.Join(", ", rp.Geburtsort, rp.Geburtskreis, rp.Geburtsbundesland?.Text, rp.GeburtsstaatText);
                if (SetField(FieldID.RefPersonGeburtsort, idx, goString))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_Geburtsort + numberInfo, goString) { ParentModel = rp.ParentModel });
                }
                // Seit is written with its own ToString and an empty string when it has no value;
                // the same text goes into the overflow record.
                if (SetField(FieldID.RefPersonBekanntSeit, idx, rp.Seit.HasValue ? rp.Seit.ToString() : ""))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_Seit + numberInfo, rp.Seit.HasValue ? rp.Seit.ToString() : "") { ParentModel = rp.ParentModel });
                }
                SetField(FieldID.RefPersonBeruflicherKontakt, idx, GetBoolValue(rp.BeruflicherKontakt));
                SetField(FieldID.RefPersonPrivaterKontakt, idx, GetBoolValue(rp.PrivaterKontakt));
                if (SetField(FieldID.RefPersonBeruf, idx, rp.Beruf))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_Beruf + numberInfo, rp.Beruf) { ParentModel = rp.ParentModel });
                }

                if (SetField(FieldID.RefPersonAnschriftBeruf, idx, CSUtils.Join(", ", GetLines(rp.AnschriftBeruf))))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_AnschriftBeruf + numberInfo, CSUtils.Join(", ", GetLines(rp.AnschriftBeruf))) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonTelefonBeruf, idx, rp.TelefonBeruf))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_TelefonBeruf + numberInfo, rp.TelefonBeruf) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonEmailBeruf, idx, rp.EmailBeruf))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_EmailBeruf + numberInfo, rp.EmailBeruf) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonAnschriftPrivat, idx, CSUtils.Join(", ", GetLines(rp.AnschriftPrivat))))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_AnschriftPrivat + numberInfo, CSUtils.Join(", ", GetLines(rp.AnschriftPrivat))) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonTelefonPrivat, idx, rp.TelefonPrivat))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_TelefonPrivat + numberInfo, rp.TelefonPrivat) { ParentModel = rp.ParentModel });
                }
                if (SetField(FieldID.RefPersonEmailPrivat, idx, rp.EmailPrivat))
                {
                    ueberschuss.Add(new UeberlaufItem(rp.DocumentId, Resources.propname_ReferenzPersonModel_EmailPrivat + numberInfo, rp.EmailPrivat) { ParentModel = rp.ParentModel });
                }
            }
        }

        /// <summary>
        /// Only the address is written for each entry; an overflowing entry goes to ueberschuss as
        /// it is.
        /// </summary>
        protected void SetList(List<WohnsitzDDRItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var wd in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    if (SetField(FieldID.C15BpWohnanschriften, idx, wd.Anschrift))
                    {
                        ueberschuss.Add(wd);
                    }
                }
                else
                {
                    fortsetzung.Add(wd);
                }
            }
        }

        /// <summary>
        /// Overflowing entries, and entries beyond anzahl, are recorded as new UeberlaufItem
        /// objects holding the full formatted text and the item's document id with ".2" appended,
        /// so an id of "5" becomes "5.2"; the parent model is kept on the new item.
        /// </summary>
        protected void SetList(List<VerfahrenItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var v in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    bool ueberlauf = SetField(FieldID.DisziplinarmassnahmenArt, idx, v.Art)
                        | SetField(FieldID.DisziplinarmassnahmenGrund, idx, v.Grund)
                        | SetField(FieldID.DisziplinarmassnahmenStelle, idx, v.Stelle)
                        | SetField(FieldID.DisziplinarmassnahmenAktenzeichen, idx, v.Aktenzeichen);
                    if (idx > anzahl || ueberlauf)
                    {
                        string docNum = GetDocumentId(v);
                        ueberschuss.Add(new UeberlaufItem(docNum + ".2", Formatter.Instance.Format(v, Formatter.FormatKind.Full)) { ParentModel = v.ParentModel });
                    }
                }
                else
                {
                    string docNum = GetDocumentId(v);
                    fortsetzung.Add(new UeberlaufItem(docNum + ".2", Formatter.Instance.Format(v, Formatter.FormatKind.Full)) { ParentModel = v.ParentModel });
                }
            }
        }

        /// <summary>
        /// Same scheme as the VerfahrenItem list, with ".1" appended to the document id; the three
        /// closure boxes are set from Abschluss, so at most one of them is ticked.
        /// </summary>
        protected void SetList(List<ErmittlungsStrafVerfahrenItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var v in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    bool ueberlauf = SetField(FieldID.GerichtlicheBestrafungAnschuldigung, idx, v.Anschuldigung)
                        | SetField(FieldID.GerichtlicheBestrafungParagraph, idx, v.Paragraph)
                        | SetField(FieldID.GerichtlicheBestrafungStrafmass, idx, v.Strafmass)
                        | SetField(FieldID.GerichtlicheBestrafungGericht, idx, v.StelleDaten)
                        | SetField(FieldID.GerichtlicheBestrafungAktenzeichen, idx, v.Aktenzeichen);
                    SetField(FieldID.GerichtlicheBestrafungEinstellung, idx, GetBoolValue(v.Abschluss == Verfahrensabschluss.Einstellung));
                    SetField(FieldID.GerichtlicheBestrafungStrafbefehl, idx, GetBoolValue(v.Abschluss == Verfahrensabschluss.Strafbefehl));
                    SetField(FieldID.GerichtlicheBestrafungUrteil, idx, GetBoolValue(v.Abschluss == Verfahrensabschluss.Urteil));

                    if (idx > anzahl || ueberlauf)
                    {
                        string docNum = GetDocumentId(v);
                        ueberschuss.Add(new UeberlaufItem(docNum + ".1", Formatter.Instance.Format(v, Formatter.FormatKind.Full)) { ParentModel = v.ParentModel });
                    }
                }
                else
                {
                    string docNum = GetDocumentId(v);
                    fortsetzung.Add(new UeberlaufItem(docNum + ".1", Formatter.Instance.Format(v, Formatter.FormatKind.Full)) { ParentModel = v.ParentModel });
                }
            }
        }

        /// <summary>
        /// The duration shows "from-to" with full dates as default; the | operator writes all three
        /// fields before the overflow result is used.
        /// </summary>
        protected void SetList(List<NachrichtendienstKontaktItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var k in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    bool ueberlauf = SetField(FieldID.KontakteNachrichtendienstStaat, idx, k.Bezeichnung)
                        | SetField(FieldID.KontakteNachrichtendienstDauer, idx, $"{DateToFormattedString(k.VonDatum, "ddmmyyyy", k.VonDatumFormat)}-{DateToFormattedString(k.BisDatum, "ddmmyyyy", k.BisDatumFormat)}")
                        | SetField(FieldID.KontakteNachrichtendienstArt, idx, k.Kontaktart);

                    if (ueberlauf)
                    {
                        ueberschuss.Add(k);
                    }
                }
                else
                {
                    fortsetzung.Add(k);
                }
            }
        }

        /// <summary>
        /// Description and address are written per slot; either one overflowing sends the whole
        /// item to ueberschuss.
        /// </summary>
        protected void SetList(List<InternetPraesenzItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var k in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    bool ueberlauf = SetField(FieldID.EigeneInternetSeitenBezeichnung, idx, k.Bezeichnung)
                        | SetField(FieldID.EigeneInternetSeitenAdresse, idx, k.Adresse);

                    if (ueberlauf)
                    {
                        ueberschuss.Add(k);
                    }
                }
                else
                {
                    fortsetzung.Add(k);
                }
            }
        }

        /// <summary>
        /// Network name and user identifier are written per slot; either one overflowing sends the
        /// whole item to ueberschuss.
        /// </summary>
        protected void SetList(List<SozialesNetzwerkItem> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (var k in l)
            {
                idx++;
                if (idx <= anzahl)
                {
                    bool ueberlauf = SetField(FieldID.MitgliedschaftSozialeNetzeName, idx, k.Name)
                        | SetField(FieldID.MitgliedschaftSozialeNetzeNutzerkennung, idx, k.Nutzerkennung);

                    if (ueberlauf)
                    {
                        ueberschuss.Add(k);
                    }
                }
                else
                {
                    fortsetzung.Add(k);
                }
            }
        }

        /// <summary>
        /// Mixed residence list written into the same Wohnsitz fields. German entries also set the
        /// main-residence boxes; foreign entries have no such boxes and append " (Anlass)" to the
        /// address when an occasion is given. Other date-range types take a slot but write nothing.
        /// Items beyond anzahl go to fortsetzung.
        /// </summary>
        protected void SetList(List<IDatumsBereich> l, int anzahl, List<IReportListItem> fortsetzung, List<IReportListItem> ueberschuss)
        {
            if (l == null)
            {
                return;
            }
            int idx = 0;
            foreach (IDatumsBereich wd in l)
            {
                idx++;
                bool ueberlauf = false;
                if (idx <= anzahl)
                {
                    if (wd is WohnsitzDeutschlandItem)
                    {
                        var _wd = (WohnsitzDeutschlandItem)wd;

                        SetField(FieldID.WohnsitzDauerVon, idx, Formatter.Instance.Format(_wd.GetClippedVonDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzDauerBis, idx, Formatter.Instance.Format(_wd.GetClippedBisDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.WohnsitzAdresse, idx, Formatter.Instance.Format(_wd, Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzHauptwohnungJa, idx, GetBoolValue(_wd.Hauptwohnung));
                        SetField(FieldID.WohnsitzHauptwohnungNein, idx, GetBoolValue(!_wd.Hauptwohnung));
                    }
                    else if (wd is WohnsitzAuslandItem)
                    {
                        var _wd = (WohnsitzAuslandItem)wd;

                        SetField(FieldID.WohnsitzDauerVon, idx, Formatter.Instance.Format(_wd.GetClippedVonDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));
                        SetField(FieldID.WohnsitzDauerBis, idx, Formatter.Instance.Format(_wd.GetClippedBisDatum(WohnsitzModeMAD), Formatter.FormatKind.Short));

                        ueberlauf = SetField(FieldID.WohnsitzAdresse, idx, Formatter.Instance.Format(_wd, Formatter.FormatKind.Short) + GetFormatedString(" ({0})", _wd.AnlassDesAufenthalts));
                    }

                    if (ueberlauf)
                    {
                        ueberschuss.Add((IReportListItem)(IModelItem)wd);
                    }
                }
                else
                {
                    fortsetzung.Add((IReportListItem)(IModelItem)wd);
                }
            }
        }

        /// <summary>
        /// Sets every field whose name starts with the identifier's name, which covers all numbered
        /// slots such as "X" and "X_2" and also any longer name with that prefix. A null value
        /// changes nothing, and no overflow check is made.
        /// </summary>
        protected void SetAllFields(FieldID ff, string s)
        {
            foreach (var field in Form.Fields.Values)
            {
                if (field.Name.StartsWith(ff.ToString()))
                {
                    if (s != null)
                    {
                        field.Value = s;
                    }
                }
            }
        }

        /// <summary>
        /// Registriert die verwendeten Formatter in der Formatter-Klasse, damit Sie für den Report verwendet werden können
        /// </summary>
        protected void RegisterFormatter()
        {
            // Each registration ties a model type to one of the static ToString methods below,
            // which Formatter.Instance then uses whenever the setters format such an item.
            Formatter.Instance.RegisterFormatterForType<VornameItem>(VornameItemToString);
            Formatter.Instance.RegisterFormatterForType<FruehererNameItem>(FruehererNameItemToString);
            Formatter.Instance.RegisterFormatterForType<NationalityItem>(NationalityItemToString);
            Formatter.Instance.RegisterFormatterForType<DateTime>(DateTimeToString);
            Formatter.Instance.RegisterFormatterForType<YearMonth>(YearMonthToString);
            Formatter.Instance.RegisterFormatterForType<WohnsitzDeutschlandItem>(WohnsitzDeutschlandItemToString);
            Formatter.Instance.RegisterFormatterForType<WohnsitzDDRItem>(WohnsitzDDRItemToString);
            Formatter.Instance.RegisterFormatterForType<WohnsitzAuslandItem>(WohnsitzAuslandItemToString);
            Formatter.Instance.RegisterFormatterForType<WeiterePersonModel>(WeiterePersonToString);
            Formatter.Instance.RegisterFormatterForType<AusbildungItem>(AusbildungItemToString);
            Formatter.Instance.RegisterFormatterForType<ReiseItem>(ReiseItemToString);
            Formatter.Instance.RegisterFormatterForType<ErgaenzendeAngabenItem>(ErgaenzendeAngabenItemToString);
            Formatter.Instance.RegisterFormatterForType<FruehereUeberpruefungItem>(FruehereUeberpruefungItemToString);
            Formatter.Instance.RegisterFormatterForType<VerfahrenItem>(VerfahrenItemToString);
            Formatter.Instance.RegisterFormatterForType<NachrichtendienstKontaktItem>(NachrichtendienstKontaktItemToString);
            Formatter.Instance.RegisterFormatterForType<UeberlaufItem>(UeberlaufItemToString);
            Formatter.Instance.RegisterFormatterForType<ErmittlungsStrafVerfahrenItem>(ErmittlungsStrafVerfahrenItemToString);
            Formatter.Instance.RegisterFormatterForType<KindModel>(KindToString);
            Formatter.Instance.RegisterFormatterForType<InternetPraesenzItem>(InternetPraesenzItemToString);
            Formatter.Instance.RegisterFormatterForType<SozialesNetzwerkItem>(SozialesNetzwerkItemToString);
            Formatter.Instance.RegisterFormatterForType<FruehererVornameItem>(FruehererVornameItemToString);
        }

        /// <summary>
        /// Every ToString method returns "" for objects of another type; FullWithLabel adds a label
        /// in front where the method supports it.
        /// </summary>
        public static string VornameItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is VornameItem)
            {
                if (Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = Resources.propname_VornameItem_Vorname + ": ";
                }
                retVal += ((VornameItem)item).Vorname;
            }
            return retVal;
        }

        public static string FruehererNameItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is FruehererNameItem)
            {
                if (Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = Resources.propname_FruehererNameItem_Name + ": ";
                }
                FruehererNameItem i = (FruehererNameItem)item;
                // Gives the complete name followed by the name type in parentheses, and leaves out
                // the parentheses when the type text is empty.
                retVal += CSUtils.Join(" ", i.NameKomplett, GetFormatedString("({0})", ResourceManager.GetEnumValueText(i.Namensart)));
            }
            return retVal;
        }

        public static string FruehererVornameItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is FruehererVornameItem)
            {
                if (Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = Resources.propname_FruehererVornameItem_Vorname + ": ";
                }
                FruehererVornameItem i = (FruehererVornameItem)item;
                retVal += $"{i.Vorname}";
                // The short form is the first name alone; all other forms add the label suffix in
                // parentheses.
                if (!Formatter.FormatKind.Short.Equals(format))
                {
                    retVal += $" ({Resources.const_FruehererVorname})";
                }
            }
            return retVal;
        }

        public static string NationalityItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            // An item without nationality text yields "" even if a status is set.
            if (item is NationalityItem && !string.IsNullOrEmpty(((NationalityItem)item).NationalityText))
            {
                if (Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = Resources.propname_NationalityItem_Nationality + ": ";
                }
                NationalityItem i = (NationalityItem)item;
                retVal += CSUtils.Join(" ", i.NationalityText, GetFormatedString("({0})", ResourceManager.GetEnumValueText(i.Status)));
            }
            return retVal;
        }

        public static string DateTimeToString(object item, Formatter.FormatKind format)
        {
            if (item is DateTime)
            {
                DateTime i = (DateTime)item;
                // Always day.month.year with leading zeros, whatever format kind is asked for.
                return $"{i:dd.MM.yyyy}";
            }
            return "";
        }

        public static string YearMonthToString(object item, Formatter.FormatKind format)
        {
            if (item is YearMonth)
            {
                if (Formatter.FormatKind.Full.Equals(format))
                {
                    // Full gives the long YearMonth text; every other kind gives the short one.
                    return ((YearMonth)item).ToLongString();
                }
                else
                {
                    return ((YearMonth)item).ToShortString();
                }
            }
            return "";
        }

        public static string WohnsitzDeutschlandItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is WohnsitzDeutschlandItem)
            {
                WohnsitzDeutschlandItem i = (WohnsitzDeutschlandItem)item;

                // The short form is "street number, postcode town, state". Full forms put the
                // clipped dates in front as month/year, which DateToFormattedString may widen to a
                // full date, and append the main-residence answer; a null Hauptwohnung counts as
                // "Nein".
                retVal = CSUtils.Join(", ", CSUtils.Join(" ", i.Strasse, i.Hausnummer), CSUtils.Join(" ", i.Postleitzahl, i.Ort), i.Bundesland?.Text);

                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    // GetDateFormatString turns "mmyyyy" into a .NET pattern, and
                    // DateToFormattedString passes that pattern through because
                    // GetDateFormatString returns unknown keys unchanged.
                    retVal = string.Format("{0} - {1} {2} (Hauptwohnsitz: {3})", DateToFormattedString(i.GetClippedVonDatum(FormMapper.WohnsitzModeMAD), GetDateFormatString("mmyyyy")), DateToFormattedString(i.GetClippedBisDatum(FormMapper.WohnsitzModeMAD), GetDateFormatString("mmyyyy")), retVal, (!i.Hauptwohnung.HasValue || !i.Hauptwohnung.Value) ? "Nein" : "Ja");
                }
            }
            return retVal;
        }

        public static string WohnsitzDDRItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is WohnsitzDDRItem)
            {
                if (Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = Resources.propname_WohnsitzDDRItem_Anschrift + ": ";
                }
                retVal += ((WohnsitzDDRItem)item).Anschrift;
            }
            return retVal;
        }

        public static string WohnsitzAuslandItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is WohnsitzAuslandItem)
            {
                WohnsitzAuslandItem i = (WohnsitzAuslandItem)item;
                // The short form is "street number, postcode town, country"; full forms add the
                // clipped date range in front and the occasion at the end after "Anlass:".
                retVal = CSUtils.Join(", ", CSUtils.Join(" ", i.Strasse, i.Hausnummer), CSUtils.Join(" ", i.Postleitzahl, i.Ort), i.StaatText);

                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    YearMonth? clippedVonDatum = i.GetClippedVonDatum(FormMapper.WohnsitzModeMAD);
                    YearMonth? clippedBisDatum = i.GetClippedBisDatum(FormMapper.WohnsitzModeMAD);

                    retVal = string.Format("{0} - {1} {2} (Anlass: {3})", DateToFormattedString(clippedVonDatum, GetDateFormatString("mmyyyy")), DateToFormattedString(clippedBisDatum, GetDateFormatString("mmyyyy")), retVal, i.AnlassDesAufenthalts);
                }
            }
            return retVal;
        }

        /// <summary>
        /// The short form is name, earlier names, call name with its label and further first names.
        /// Full forms put the relation in front and add parenthesised groups for birth details,
        /// nationalities, gender and residence; each group disappears when its text is empty, and
        /// gender is left out for siblings or an undefined value.
        /// </summary>
        public static string WeiterePersonToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is WeiterePersonModel)
            {
                WeiterePersonModel i = (WeiterePersonModel)item;
                string rufname = GetRufname(i.Rufname);
                retVal = CSUtils.Join(", ", i.Name, GetFruehereNamen(i.FruehereNamen), rufname, GetWeitereVornamen(i.WeitereVornamen));
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    string staatsangehoerigkeiten = (i.Staatsangehoerigkeiten == null ? "" : CSUtils.Join(", ", i.Staatsangehoerigkeiten.Select(x => NationalityItemToString(x, Formatter.FormatKind.Short)).ToArray()));
                    string geschlecht = (i.IstGeschwister || i.Geschlecht == Sex.Undefined) ? "" : ResourceManager.GetEnumValueText(i.Geschlecht);
                    string birth = CSUtils.Join(", ", i.GeburtsDatum.HasValue ? string.Format("Geb: {0:dd.MM.yyyy}", i.GeburtsDatum) : "", i.Geburtsort, i.Geburtskreis, i.Geburtsbundesland?.Text, i.GeburtsstaatText);
                    string wohnsitz = GetLabelItemString(Resources.propname_WeiterePersonModel_Wohnsitz, i.Wohnsitz);
                    retVal = string.Format("{0}{1}{2}{3}{4}", CSUtils.Join(", ", i.Beziehung, retVal), GetFormatedString(" ({0})", birth), GetFormatedString(" ({0})", staatsangehoerigkeiten), GetFormatedString(" ({0})", geschlecht), GetFormatedString(" ({0})", wohnsitz));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same layout as WeiterePersonToString with the child relation in front; an undefined
        /// relation or gender adds nothing, and a true WohntBeiBP appends its label in parentheses
        /// to the residence.
        /// </summary>
        public static string KindToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is KindModel)
            {
                KindModel i = (KindModel)item;
                string rufname = GetRufname(i.Rufname);
                retVal = CSUtils.Join(", ", i.Name, GetFruehereNamen(i.FruehereNamen), rufname, GetWeitereVornamen(i.WeitereVornamen));
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    string beziehung = i.Beziehung != ChildRelation.Undefined ? ResourceManager.GetEnumValueText(i.Beziehung) : "";
                    string staatsangehoerigkeiten = (i.Staatsangehoerigkeiten == null ? "" : CSUtils.Join(", ", i.Staatsangehoerigkeiten.Select(x => NationalityItemToString(x, Formatter.FormatKind.Short)).ToArray()));
                    string geschlecht = i.Geschlecht != Sex.Undefined ? ResourceManager.GetEnumValueText(i.Geschlecht) : "";
                    string birth = CSUtils.Join(", ", i.GeburtsDatum.HasValue ? string.Format("Geb: {0:dd.MM.yyyy}", i.GeburtsDatum) : "", i.Geburtsort, i.Geburtskreis, i.Geburtsbundesland?.Text, i.GeburtsstaatText);
                    string trebp = i.WohntBeiBP.GetValueOrDefault(false) ? $"({Resources.propname_KindModel_WohntBeiBP})" : null;
                    string wohnsitz = GetLabelItemString(Resources.propname_KindPersonModel_Wohnsitz, CSUtils.Join(" ", i.Wohnsitz, trebp));
                    retVal = string.Format("{0}{1}{2}{3}{4}", CSUtils.Join(", ", beziehung, retVal), GetFormatedString(" ({0})", birth), GetFormatedString(" ({0})", staatsangehoerigkeiten), GetFormatedString(" ({0})", geschlecht), GetFormatedString(" ({0})", wohnsitz));
                }
            }
            return retVal;
        }

        /// <summary>
        /// The short form is only the activity. Full forms use a fixed template in which empty
        /// parts keep their separators, so missing dates still leave " - " in front.
        /// </summary>
        public static string AusbildungItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is AusbildungItem)
            {
                AusbildungItem i = (AusbildungItem)item;
                retVal = i.Taetigkeit;
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = $"{(i.VonDatum.HasValue ? i.VonDatum.ToString() : "")} - {(i.BisDatum.HasValue ? i.BisDatum.ToString() : "")}, {i.NameBezeichnung}, {i.Strasse} {i.Hausnummer}, {i.Postleitzahl} {i.Ort}, {i.StaatText}, {i.Taetigkeit}";
                }
            }
            return retVal;
        }

        public static string ReiseItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is ReiseItem)
            {
                ReiseItem i = (ReiseItem)item;
                retVal = i.ZielAnlass;
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    // The person is appended in parentheses only for the listed check kinds of the
                    // item's parent model; every other kind shows just the date range and
                    // destination.
                    DeclarationCheckKind cKind = DocumentModel.GetInspectionType(i.GetParentModel());
                    string pers = cKind == DeclarationCheckKind.Ue2
                        || cKind == DeclarationCheckKind.Ue2Sabotage
                        || cKind == DeclarationCheckKind.Ue2Erg
                        || cKind == DeclarationCheckKind.Ue3
                        || cKind == DeclarationCheckKind.Ue3Erg
                        || cKind == DeclarationCheckKind.Ue3IE ? $" ({ResourceManager.GetEnumValueText(i.Person)})" : "";
                    retVal = string.Format("{0} - {1} {2}{3}", DateToFormattedString(i.VonDatum, "yyyy", i.VonDatumFormat), DateToFormattedString(i.BisDatum, "yyyy", i.BisDatumFormat), retVal, pers);
                }
            }
            return retVal;
        }

        public static string ErgaenzendeAngabenItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is ErgaenzendeAngabenItem)
            {
                ErgaenzendeAngabenItem i = (ErgaenzendeAngabenItem)item;
                // The remark is returned for every format kind.
                retVal = i.Bemerkung;
            }
            return retVal;
        }

        public static string FruehereUeberpruefungItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is FruehereUeberpruefungItem)
            {
                FruehereUeberpruefungItem i = (FruehereUeberpruefungItem)item;
                // Gives "date, office (type)", with the date widened by DateToFormattedString and
                // the parentheses left out when no type is set.
                var parts = new string[] {
                    DateToFormattedString(i.Datum, "yyyy", i.DatumFormat),
                    CSUtils.Join(" ", i.UeberpruefendeStelle, GetFormatedString("({0})", i.Ueberpruefungsart))
                };
                retVal = CSUtils.Join(", ", parts);
            }
            return retVal;
        }

        public static string VerfahrenItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is VerfahrenItem)
            {
                VerfahrenItem i = (VerfahrenItem)item;
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    // Full forms give "Label: value" pairs; GetLabelItemString returns empty
                    // values without their label.
                    retVal = CSUtils.Join(", ",
                        GetLabelItemString(Resources.propname_VerfahrenItem_Art, i.Art),
                        GetLabelItemString(Resources.propname_VerfahrenItem_Grund, i.Grund),
                        GetLabelItemString(Resources.propname_VerfahrenItem_Stelle, i.Stelle),
                        GetLabelItemString(Resources.propname_VerfahrenItem_Aktenzeichen, i.Aktenzeichen));
                }
                else
                {
                    retVal = CSUtils.Join(", ", i.Art, i.Grund, i.Stelle, i.Aktenzeichen);
                }
            }
            return retVal;
        }

        public static string ErmittlungsStrafVerfahrenItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is ErmittlungsStrafVerfahrenItem)
            {
                ErmittlungsStrafVerfahrenItem i = (ErmittlungsStrafVerfahrenItem)item;
                // The closure uses the enum's own name rather than a resource text, followed by "
                // (§ paragraph)" when a paragraph is given; the office shows its place in
                // parentheses when set.
                var strAbschluss = $"{i.Abschluss.ToString()}{GetFormatedString(" (§ {0})", i.Paragraph)}";
                var strStelle = $"{i.StelleName}{GetFormatedString(" ({0})", i.StelleOrt)}";
                if (Formatter.FormatKind.Full.Equals(format) || Formatter.FormatKind.FullWithLabel.Equals(format))
                {
                    retVal = CSUtils.Join(", ",
                        GetLabelItemString(Resources.propname_ErmittlungsStrafVerfahrenItem_Anschuldigung, i.Anschuldigung),
                        GetLabelItemString(Resources.propname_ErmittlungsStrafVerfahrenItem_Abschluss, strAbschluss),
                        GetLabelItemString(Resources.propname_ErmittlungsStrafVerfahrenItem_Strafmass, i.Strafmass),
                        GetLabelItemString(Resources.propname_ErmittlungsStrafVerfahrenItem_StelleName, strStelle),
                        GetLabelItemString(Resources.propname_ErmittlungsStrafVerfahrenItem_Aktenzeichen, i.Aktenzeichen));
                }
                else
                {
                    retVal = CSUtils.Join(", ", i.Anschuldigung, strAbschluss, i.Strafmass, strStelle, i.Aktenzeichen);
                }
            }
            return retVal;
        }

        public static string NachrichtendienstKontaktItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is NachrichtendienstKontaktItem)
            {
                NachrichtendienstKontaktItem i = (NachrichtendienstKontaktItem)item;
                // Fixed template, so separators stay even when parts are empty; dates use full
                // day.month.year as default.
                retVal = string.Format("{0}, {1}-{2}, {3}", i.Bezeichnung, DateToFormattedString(i.VonDatum, "ddmmyyyy", i.VonDatumFormat), DateToFormattedString(i.BisDatum, "ddmmyyyy", i.BisDatumFormat), i.Kontaktart);
            }
            return retVal;
        }

        public static string InternetPraesenzItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is InternetPraesenzItem)
            {
                InternetPraesenzItem i = (InternetPraesenzItem)item;
                retVal = CSUtils.Join(", ", i.Bezeichnung, i.Adresse);
            }
            return retVal;
        }

        public static string SozialesNetzwerkItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is SozialesNetzwerkItem)
            {
                SozialesNetzwerkItem i = (SozialesNetzwerkItem)item;
                retVal = CSUtils.Join(", ", i.Name, i.Nutzerkennung);
            }
            return retVal;
        }

        public static string UeberlaufItemToString(object item, Formatter.FormatKind format)
        {
            string retVal = "";
            if (item is UeberlaufItem)
            {
                UeberlaufItem i = (UeberlaufItem)item;
                // Display name and trimmed value are joined with a newline, so the label stands on
                // its own line above the text.
                var v = string.IsNullOrEmpty(i.Value) ? "" : i.Value.Trim();
                retVal = CSUtils.Join(Environment.NewLine, i.DisplayName, v);
            }
            return retVal;
        }

        /// <summary>
        /// A null date gives "". An entered format wins over everything else. Otherwise the default
        /// is widened so that no information is hidden: with default "yyyy", 15.03.2019 gives
        /// "15.03.2019", 01.03.2019 gives "03/2019" and 01.01.2019 gives "2019".
        /// </summary>
        public static string DateToFormattedString(DateTime? dateValue, string defaultFormat = "ddmmyyyy", string enteredFormat = null)
        {
            if (!dateValue.HasValue)
            {
                return "";
            }
            if (!string.IsNullOrEmpty(enteredFormat))
            {
                return dateValue.Value.ToString(GetDateFormatString(enteredFormat));
            }
            string format = defaultFormat;
            format = GetDateFormatString(format);
            // Gibt ddmmyyyy, dmmyyyy, ... wenn d.m.y nicht angegeben
            if (dateValue.Value.Day != 1 && !format.Contains("dd"))
            {
                format = GetDateFormatString("ddmmyyyy");
            }
            // Gibt mmyyyy wenn nur m.y angegeben
            else if (dateValue.Value.Month != 1 && !format.Contains("MM"))
            {
                format = GetDateFormatString("mmyyyy");
            }

            return dateValue.Value.ToString(format);
        }

        /// <summary>
        /// The short form joins country text, telephone and e-mail with ", ". Other forms put each
        /// present part on its own line, with telephone and e-mail prefixed by their labels, for
        /// example the country, then "label: 0123" on the next line.
        /// </summary>
        public static string ArbeitgeberToString(IPersonalienbPmbPCommonModel personalien, Formatter.FormatKind format)
        {
            StringBuilder retVal = new StringBuilder();
            if (personalien != null)
            {
                if (format == Formatter.FormatKind.Short)
                {
                    retVal.Append(CSUtils.Join(", ", personalien.ArbeitgeberLandText, personalien.ArbeitgeberTelefon, personalien.ArbeitgeberEmail));
                }
                else
                {
                    retVal.Append(personalien.ArbeitgeberLandText ?? "");
                    if (!string.IsNullOrEmpty(personalien.ArbeitgeberTelefon))
                    {
                        if (retVal.Length > 0)
                        {
                            retVal.Append(Environment.NewLine);
                        }
                        retVal.Append(Resources.const_Telefon + ": " + personalien.ArbeitgeberTelefon);
                    }
                    if (!string.IsNullOrEmpty(personalien.ArbeitgeberEmail))
                    {
                        if (retVal.Length > 0)
                        {
                            retVal.Append(Environment.NewLine);
                        }
                        retVal.Append(Resources.const_Email + ": " + personalien.ArbeitgeberEmail);
                    }
                }
            }
            return retVal.ToString();
        }
        /// <summary>
        /// Maps the short keys to .NET date patterns; the escaped slash in "MM\/yyyy" prints a
        /// literal "/" instead of the culture's date separator. Unknown keys, including finished
        /// patterns, are returned unchanged.
        /// </summary>
        private static string GetDateFormatString(string formatKey)
        {
            if (formatKey == "ddmmyyyy")
            {
                return "dd.MM.yyyy";
            }
            if (formatKey == "mmyyyy")
            {
                return "MM\\/yyyy";
            }
            if (formatKey == "yyyy")
            {
                return "yyyy";
            }
            return formatKey;
        }

        /// <summary>
        /// An empty or null value is returned as it is, so no bare label appears for a missing
        /// value.
        /// </summary>
        private static string GetLabelItemString(string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return $"{label}: {value}";
        }

        /// <summary>
        /// An empty or null argument returns "", so wrapping text such as parentheses disappears
        /// along with it.
        /// </summary>
        private static string GetFormatedString(string format, string arg0)
        {
            if (string.IsNullOrEmpty(arg0))
            {
                return "";
            }
            return string.Format(format, arg0);
        }

        /// <summary>
        /// Only a true value ticks a checkbox; false and null both give null.
        /// </summary>
        protected string GetBoolValue(bool? b)
        {
            return (b.HasValue && b.Value) ? CHECKBOX_YES : null;
        }

        protected string GetMDText(MDText mdt)
        {
            return mdt?.Text;
        }

        /// <summary>
        /// Builds a string sort key: the sort form of the document number, then a three-digit
        /// sub-number for supplementary entries (".007" for 7, ".999" when it is 0) or ".000" for
        /// other items, then the numeric category. With withText, a "zu ..." label adds the sort
        /// form of its reference, any other label adds ".000z" before the category and the label
        /// itself after it.
        /// </summary>
        protected string GetDocumentIdToOrder(IReportListItem mi, bool withText = false)
        {
            var docNr = GetDocumentId(mi);
            StringBuilder retVal = new StringBuilder();
            retVal.Append(ErgaenzendeAngabenItem.GetDocNrSortString(docNr));

            if (mi is ErgaenzendeAngabenItem)
            {
                var tmp = (ErgaenzendeAngabenItem)mi;
                if (tmp.SubNummer != 0)
                {
                    retVal.AppendFormat(".{0}", tmp.SubNummer.ToString().PadLeft(3, '0'));
                }
                else
                {
                    retVal.Append(".999");
                }
            }
            else
            {
                retVal.Append(".000");
            }

            string label = "";
            bool zuText = false;
            if (withText)
            {
                if (mi is UeberlaufItem)
                {
                    var u = (UeberlaufItem)mi;
                    if (!string.IsNullOrEmpty(u.DisplayName))
                    {
                        label = u.DisplayName;
                    }
                }
                else if (mi is ErgaenzendeAngabenItem)
                {
                    var e = (ErgaenzendeAngabenItem)mi;
                    if (!string.IsNullOrEmpty(e.Bemerkung))
                    {
                        label = e.Bemerkung;
                    }
                }

                if (!string.IsNullOrEmpty(label))
                {
                    label = label.Trim();
                    // Matches a label that is exactly "zu " followed by letters, digits and dots,
                    // and letters, so "zu A1.2" yields "A1.2".
                    var zuRegEx = new Regex(@"^zu (?<num>[a-zA-Z]*[0-9\.]*[a-zA-Z]*)$");
                    var match = zuRegEx.Match(label);
                    if (match.Success)
                    {
                        var num = match.Groups["num"].Value;
                        retVal.AppendFormat(".{0}", ErgaenzendeAngabenItem.GetDocNrSortString(num));
                        zuText = true;
                    }
                    else
                    {
                        retVal.Append(".000z");
                    }
                }
            }
            retVal.AppendFormat(".{0}", (int)mi.Category);
            if (withText && !zuText && !string.IsNullOrEmpty(label))
            {
                retVal.Append(label);
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Returns "" for null. UeberlaufItem uses its own id; supplementary entries use Nummer
        /// plus Suffix, with the suffix added only when Nummer is not empty; every other item
        /// climbs its parent chain until a model with a document id is found. Travel, review, web
        /// page and social network items then get a fixed sub-suffix.
        /// </summary>
        protected string GetDocumentId(IReportListItem mi)
        {
            if (mi == null)
            {
                return "";
            }
            var parent = mi.GetParentModel();
            string docNum = mi.DocumentId;
            if (mi is UeberlaufItem)
            {
                docNum = ((UeberlaufItem)mi).DocumentId;
            }
            if (mi is ErgaenzendeAngabenItem)
            {
                var item = mi as ErgaenzendeAngabenItem;
                docNum = item.Nummer ?? "";
                if (!string.IsNullOrEmpty(docNum) && !string.IsNullOrEmpty(item.Suffix))
                {
                    docNum += item.Suffix;
                }
            }
            else
            {
                while (parent != null && docNum == null)
                {
                    docNum = parent.DocumentId;
                    parent = parent.ParentModel;
                }
            }
            if (!string.IsNullOrEmpty(docNum))
            {
                if (mi is ReiseItem)
                {
                    // Travel entries end in ".3" when the model reached by the parent walk yields
                    // a non-null Ue23Sicherheitserklaerung, and in ".2" otherwise.
                    docNum += (DocumentModel.GetDocumentProperty<IUe23SicherheitserklaerungModel>(parent, x => x.Ue23Sicherheitserklaerung, null) == null) ? ".2" : ".3";
                }
                else if (mi is FruehereUeberpruefungItem)
                {
                    docNum += ".2";
                }
                else if (mi is InternetPraesenzItem)
                {
                    docNum += ".1";
                }
                else if (mi is SozialesNetzwerkItem)
                {
                    docNum += ".2";
                }
            }
            return docNum;
        }

        /// <summary>
        /// Only text fields are measured: the trimmed value counts as overflowing when the number
        /// returned by MeasureText differs from its length. Other field types and any exception
        /// during measuring count as fitting.
        /// </summary>
        protected bool CheckUeberlauf(Field field)
        {

            try
            {
                if (field is TextField)
                {
                    var name = field.Name;
                    var text = field.Value.ToString();
                    RectangleF rect;
                    return (field.MeasureText(text.Trim(), out rect) != text.Trim().Length);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends the call-name label in parentheses to a non-empty name; null or empty gives "".
        /// </summary>
        protected static string GetRufname(string rufname)
        {
            return rufname + (!string.IsNullOrEmpty(rufname) ? $" ({Resources.const_Rufname})" : "");
        }

        /// <summary>
        /// Joins the first names with ", "; a null list gives "".
        /// </summary>
        protected static string GetWeitereVornamen(List<VornameItem> l)
        {
            if (l != null)
            {
                return CSUtils.Join(", ", l.Select(s => s.Vorname));
            }
            return "";
        }

        /// <summary>
        /// Skips entries that report IsEmpty and formats the rest in full; a null list gives "".
        /// </summary>
        protected static string GetFruehereNamen(List<FruehererNameItem> l)
        {
            if (l != null)
            {
                return CSUtils.Join(", ", l.Where(i => !i.IsEmpty).Select(i => Formatter.Instance.Format(i, Formatter.FormatKind.Full)));
            }
            return "";
        }

        /// <summary>
        /// Skips entries that report IsEmpty and formats the rest in the requested kind, so Short
        /// leaves out the label suffix.
        /// </summary>
        protected static string GetFruehereVornamen(List<FruehererVornameItem> l, Formatter.FormatKind format)
        {
            if (l != null)
            {
                return CSUtils.Join(", ", l.Where(i => !i.IsEmpty).Select(i => Formatter.Instance.Format(i, format)));
            }
            return "";
        }

        /// <summary>
        /// Skips entries that report IsEmpty; the short kind is the default.
        /// </summary>
        protected string GetStaatsangehoerigkeiten(List<NationalityItem> l, Formatter.FormatKind format = Formatter.FormatKind.Short)
        {
            if (l != null)
            {
                return CSUtils.Join(", ", l.Where(i => !i.IsEmpty).Select(i => Formatter.Instance.Format(i, format)));
            }
            return "";
        }

        /// <summary>
        /// ReadLine splits on "\r\n", "\n" and "\r"; empty lines are kept as empty strings, and
        /// null or empty text gives an empty list.
        /// </summary>
        protected static IEnumerable<string> GetLines(string text, bool trim = true)
        {
            List<string> res = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                using (var reader = new StringReader(text))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        res.Add(trim ? line.Trim() : line);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the smaller size for fields whose name contains the WeiterePersonenVorname
        /// identifier, which also covers its numbered slots, and the normal size for all others and
        /// for null.
        /// </summary>
        protected static double GetFontSize(Field f)
        {
            if (f != null && f.Name != null)
            {
                if (f.Name.Contains(FieldID.WeiterePersonenVorname.ToString()))
                {
                    return FONTSIZE_SMALL;
                }
            }
            return FONTSIZE;
        }

        /// <summary>
        /// Reads the resource whose key joins the two enum names, for example "auftrag_deckblatt_"
        /// + modus + "_" + check kind.
        /// </summary>
        protected static string GetDeckblattArtHoehe(DeclarationModus dm, DeclarationCheckKind dck)
        {
            return ResourceLib.ResourceManager.GetString($"auftrag_deckblatt_{dm}_{dck}");
        }

        protected static void MakeZusaetzlicheAngabenDruckDocId(ref string text)
        {
        }

        /// <summary>
        /// Konvertiert cm in space units (1/72 inch)
        /// </summary>
        /// <param name="cm">Zentimeter</param>
        /// <returns>Space units</returns>
        public static double Cm2SpaceUnits(double cm)
        {
            // One centimetre is 72 / 2.54 points, so 2.54 cm gives 72 and 1 cm about 28.35.
            return (cm * 72.0) / 2.54;
        }

        /// <summary>
        /// Konvertiert die space units (1/72 inch) in die entspr. cm-Anzahl. 
        /// </summary>
        public static double SpaceUnits2Cm(double su)
        {
            // Inverse of Cm2SpaceUnits: 72 points give 2.54 cm.
            return su * 2.54 / 72.0;
        }
    }
}
