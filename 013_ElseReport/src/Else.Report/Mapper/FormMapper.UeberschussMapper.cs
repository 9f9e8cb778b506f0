/*
 * Builds the header and the overflow pages of an attachment form in a BP or MBP variant, chosen by
 * a constructor flag. The constructor picks the template and the personal-data model, and FillForm
 * writes the header fields from that model. CreateUeberschussList lays out the overflow items as
 * text on fresh copies of the empty template, starting a new page whenever the current one is
 * full. Items are grouped into three blocks: those before the first supplementary item, then the
 * supplementary items sorted by document id, then the remaining ones. Each page is numbered when
 * it is created, and the numbers are rewritten with the page total at the end.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Items;
using Else.Model.Report;
using Else.Model.Types;
using Else.Report.Utils;
using Else.ResourceLib.Properties;
using org.pdfclown.documents;
using org.pdfclown.documents.contents;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interaction.annotations;
using org.pdfclown.documents.interaction.forms;
using org.pdfclown.files;
using org.pdfclown.objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Resources = Else.ResourceLib.Properties.Resources;

namespace Else.Report.Mapper
{
    /// <summary>
    /// "Zusammenfassende Erklärung über die vorgefundenen Belastungen (einschließlich Vermögenszuwachs)", PVRP 12224
    /// </summary>
    internal class UeberschussMapper : FormMapper
    {
        private bool isBP;
        private string templateFile;

        public UeberschussMapper(Else.Model.Interfaces.IDocumentModel model, TemplateKind template, bool isBp)
        {
            isBP = isBp;
            // The template name comes from a format string in ReportConst, filled with an empty
            // suffix for BP and "_MBP" otherwise.
            templateFile = string.Format(ReportConst.TemplateFiles[template], isBp ? "" : "_MBP");

            // Later checks overwrite earlier ones: if Nachbericht or Auftragsdaten is present, the
            // model becomes AuftragSicherheitserklaerung whatever isBp is. With none of these
            // sections present, model stays unset and FillForm does nothing.
            if (model.Ue1Sicherheitserklaerung != null)
                this.model = isBp ? model.Ue1Sicherheitserklaerung.Personalien : (IModel)model.Ue1Sicherheitserklaerung.LebensPartnerPersonalien;
            if (model.Ue23Sicherheitserklaerung != null)
                this.model = isBp ? model.Ue23Sicherheitserklaerung.Personalien : (IModel)model.Ue23Sicherheitserklaerung.LebensPartnerPersonalien;
            if (model.Nachbericht != null || model.Auftragsdaten != null)
                this.model = model.AuftragSicherheitserklaerung;

            RegisterFormatter();
        }

        public override string GetTemplate(Mode mode, bool isMAD = false)
        {
            return GetTemplate(templateFile, mode);
        }

        public override void SetBarcode(string value)
        {
            // This mapper has no barcode, so any call fails.
            throw new NotSupportedException();
        }

        public override void FillForm()
        {
            if (model == null)
                return;

            // Kopfzeile, Name
            string name = null;
            string vorName = null;
            string perso = null;
            BirthdayOrPersonId geburtsdatumOderPersonenKennzeichen = null;
            Date? geb = null;
            // Both supported model kinds supply the same header values under different member
            // names; any other model type leaves them all null.
            if (model is Else.Model.Interfaces.IPersonalienbPmbPCommonModel)
            {
                var m = model as Else.Model.Interfaces.IPersonalienbPmbPCommonModel;
                name = m.NameKomplett;
                vorName = m.Rufname;
                perso = m.PersonalNummer;
                geburtsdatumOderPersonenKennzeichen = m.GeburtsdatumOderPersonenKennfiffer;
                geb = m.GeburtsDatum;
            }
            else if (model is Else.Model.Interfaces.IAuftragSicherheitserklaerungModel)
            {
                var m = model as Else.Model.Interfaces.IAuftragSicherheitserklaerungModel;
                name = m.NameKomplett;
                vorName = m.Vorname;
                perso = m.Personalnummer;
                geburtsdatumOderPersonenKennzeichen = m.GeburtsdatumOderPersonenKennfiffer;
                geb = m.GeburtsDatum;
            }
            
            if (isBP)
            {
                SetAllFields(FieldID.AnhKopfName, name);
                SetAllFields(FieldID.AnhKopfVorname, vorName);
                SetAllFields(FieldID.AnhKopfGeburtsdatum, DateToFormattedString(geb));
                SetAllFields(FieldID.AnhKopfNameVorname, CSUtils.Join(", ", name, vorName));
                SetAllFields(FieldID.AnhKopfPersonalnummer, perso);

                // Needs one of the two model kinds above to supply the identifier; its three parts
                // are written only when it is valid.
                if (geburtsdatumOderPersonenKennzeichen.IsValid)
                {
                    SetAllFields(FieldID.AnhKopfPersonenkennzifferDatum, geburtsdatumOderPersonenKennzeichen.PIdDateString);
                    SetAllFields(FieldID.AnhKopfPersonenkennzifferZeichen, geburtsdatumOderPersonenKennzeichen.PIdRest1);
                    SetAllFields(FieldID.AnhKopfPersonenkennzifferRest, geburtsdatumOderPersonenKennzeichen.PIdRest2);
                }
            }
            else
            {
                // The MBP header has only name, first name and birth date fields.
                SetAllFields(FieldID.AnhKopfNameMbP, name);
                SetAllFields(FieldID.AnhKopfVornameMbP, vorName);
                SetAllFields(FieldID.AnhKopfGeburtsdatumMbP, DateToFormattedString(geb));
            }
        }

        public Document CreateUeberschussList(TemplateKind tk, int pages)
        {
            Document document = null;
            if (this.Ueberschuss != null)
            {
                // find docids of ergänzende Angaben to allocate items appropriately
                bool ergaenzte = false;
                // Items are sorted into three buckets that set the print order used below.
                var nonErgAngaben = new List<IReportListItem>();
                var ergAngaben = new List<IReportListItem>();
                var noDocID = new List<IReportListItem>();
                string docIdErgaenzendeAngaben = "";
                foreach (var item in Ueberschuss)
                {
                    // get docid of ergänzende Angaben
                    for (IModel pm = item.GetParentModel(); pm != null; pm = pm.ParentModel)
                    {
                        // Walks up the parent models until one carries ErgaenzendeAngaben; every
                        // item that reaches such a model overwrites the id, so the last one
                        // decides it.
                        if (pm is Else.Model.Interfaces.IMADErgaenzendeAngabenModel)
                        {
                            docIdErgaenzendeAngaben = (pm as Else.Model.Interfaces.IMADErgaenzendeAngabenModel).ErgaenzendeAngaben.DocumentId;
                            break;
                        }
                        else if (pm is Else.Model.Interfaces.IDocumentModel)
                        {
                            docIdErgaenzendeAngaben = (pm as Else.Model.Interfaces.IDocumentModel).ErgaenzendeAngaben.DocumentId;
                            break;
                        }
                    }

                    bool isEA = item.ReportData.AusErgaenzendenAngaben;
                    if (!ergaenzte && isEA)
                        ergaenzte = true;

                    // Items are taken in list order: EA items go to ergAngaben, non-EA items
                    // before the first EA item go to nonErgAngaben, and later non-EA items go to
                    // noDocID. For example, A, B(EA), C, D(EA) gives [A], [B, D] and [C].
                    if (isEA)
                        ergAngaben.Add(item);
                    else if (!ergaenzte)
                        nonErgAngaben.Add(item);
                    else
                        noDocID.Add(item);
                }

                // make readable string from ErgaenzendeAngaben docid
                FormMapper.MakeZusaetzlicheAngabenDruckDocId(ref docIdErgaenzendeAngaben);

                // convert Else.Model.Items.ErgaenzendeAngabenItem to UeberlaufItem to be able to set docid correctly
                for (int i = 0; i < ergAngaben.Count; i++)
                {
                    // Each supplementary item is replaced by an UeberlaufItem. Its id is the
                    // supplementary section's print id, converted above, and its label names the
                    // referenced section or says it has none. Parent model and category are
                    // carried over.
                    var item = ergAngaben[i];
                    if (item is ErgaenzendeAngabenItem)
                    {
                        // The referenced section is Nummer followed by Suffix; an empty result
                        // selects the label for no section reference.
                        string zuDocId = (item as ErgaenzendeAngabenItem).Nummer + (item as ErgaenzendeAngabenItem).Suffix;
                        FormMapper.MakeZusaetzlicheAngabenDruckDocId(ref zuDocId);
                        var newItem = new UeberlaufItem(docIdErgaenzendeAngaben,
                                               string.IsNullOrEmpty(zuDocId) ? Resources.const_ohne_Abschnittsbezug : string.Format(Resources.const_zu_Wert, zuDocId),
                                               (item as ErgaenzendeAngabenItem).Bemerkung);
                        newItem.ParentModel = (item as ModelItemBase).ParentModel;
                        newItem.Category = item.Category;
                        ergAngaben[i] = newItem;
                    }
                    else
                    {
                        // For other items the referenced section comes from GetDocumentId, and the
                        // text is the fully formatted item.
                        string zuDocId = GetDocumentId(item);
                        FormMapper.MakeZusaetzlicheAngabenDruckDocId(ref zuDocId);
                        var newItem = new UeberlaufItem(docIdErgaenzendeAngaben,
                                               string.IsNullOrEmpty(zuDocId) ? Resources.const_ohne_Abschnittsbezug : string.Format(Resources.const_zu_Wert, zuDocId),
                                               Formatter.Instance.Format(item, Formatter.FormatKind.Full));
                        newItem.ParentModel = item.GetParentModel();
                        newItem.Category = item.Category;
                        ergAngaben[i] = newItem;
                    }
                }

                // order ergaenzende Angaben by DocumentId (alphabetically)
                ergAngaben = ergAngaben.OrderBy(new Func<IReportListItem, string>(item => GetDocumentIdToOrder(item, true))).ToList();

                // resort items in order nonErgAngaben->ergAngaben->noDocID
                var printed = new List<IReportListItem>();
                // ergAngaben has been sorted by GetDocumentIdToOrder here; OrderBy is stable, so
                // equal keys keep their list order. The print order is nonErgAngaben, then
                // ergAngaben, then noDocID.
                printed.AddRange(nonErgAngaben);
                printed.AddRange(ergAngaben);
                printed.AddRange(noDocID);



                // generate pdf document
                document = new org.pdfclown.files.File().Document;
                // Both fonts are created once for the output document and reused on every page.
                StandardType1Font boldFont = new StandardType1Font(document, StandardType1Font.FamilyEnum.Times, true, false);
                StandardType1Font normalFont = new StandardType1Font(document, StandardType1Font.FamilyEnum.Times, false, false);

                Page page = null;
                PrimitiveComposer baseComposer = null;
                BlockComposer blockComposer = null;
                Document actualDocument = null;
                int pageCount = 1;
                List<Field> pageNumberFields = new List<Field>();

                // Opens a fresh empty template and sets the shared page, composers and
                // actualDocument. It numbers the page and starts a text block inside the normal
                // appearance of the AnhSeitenDaten field.
                Action CreateNewPage = () =>
                {
                    actualDocument = GetNewPageDocument();
                    page = actualDocument.Pages[0];

                    Fields fields = actualDocument.Form.Fields;
                    
                    var pageNumberField = fields[FieldID.AnhSeitennummer.ToString()];
                    // A provisional number such as "Seite 2"; all numbers are rewritten after the
                    // last page.
                    pageNumberField.Value = string.Format("Seite {0}", pageCount++);
                    pageNumberFields.Add(pageNumberField);

                    // layout the title
                    Field titleField = actualDocument.Form.Fields[FieldID.AnhSeitenDaten.ToString()];
                    Widget titleFieldWidget = titleField.Widgets[0];

                    FormXObject form2 = null;
                    // Reuses the widget's default normal appearance, or creates an empty one of
                    // the widget size when there is none.
                    form2 = titleFieldWidget.Appearance.Normal[null];
                    if (form2 == null)
                    {
                        titleFieldWidget.Appearance.Normal[null] = form2 = new FormXObject(titleField.Document, titleFieldWidget.Box.Size);
                    }

                    baseComposer = new PrimitiveComposer(form2);
                    baseComposer.SetFont(normalFont, FONTSIZE);

                    float padding_y = 2;
                    float padding_w = 20;
                    float padding_h = 0;
                    // Box coordinates are page-based, and the offset below moves the rectangle
                    // into the appearance's own space. For example, a box at (50, 100) of 400 ×
                    // 300 gives a text rectangle at (0, 2) of 380 × 300.
                    float pos_y = titleFieldWidget.Box.Top + padding_y;
                    float width = titleFieldWidget.Box.Width - padding_w;
                    float height = titleFieldWidget.Box.Height + padding_h;

                    RectangleF textRect = new RectangleF(titleFieldWidget.Box.Left, pos_y, width, height);
                    textRect.Offset(-titleFieldWidget.Box.X, -titleFieldWidget.Box.Y);

                    blockComposer = new BlockComposer(baseComposer);
                    blockComposer.Begin(textRect, XAlignmentEnum.Left, YAlignmentEnum.Top);
                    blockComposer.Hyphenation = false;
                };

                // Closes the text block and writes the composed content into the appearance. It
                // must run before a page is added, and it is used for every page, not just the
                // first.
                Action FinishFirstPage = () =>
                {
                    blockComposer.End();
                    baseComposer.Stroke();
                    baseComposer.Flush();
                };

                // The first page is created before any item is checked, so a non-null list yields
                // at least one page.
                CreateNewPage();

                // add items to overflow page
                for (int i = 0; i < printed.Count; i++)
                {
                    // Null entries are skipped and print nothing.
                    if (printed[i] == null)
                        continue;

                    var item = printed[i];

                    // A DocumentId set in the item's ReportData replaces the id derived from the
                    // item.
                    string zuDocId = GetDocumentId(item);
                    if (!string.IsNullOrEmpty(item.ReportData.DocumentId))
                        zuDocId = item.ReportData.DocumentId;
                    FormMapper.MakeZusaetzlicheAngabenDruckDocId(ref zuDocId);
                    string text = Formatter.Instance.Format(printed[i], Formatter.FormatKind.FullWithLabel);

                    // Items whose formatted text is blank print nothing, not even their heading.
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        if (!string.IsNullOrWhiteSpace(zuDocId))
                        {
                            baseComposer.SetFont(boldFont, FormMapper.FONTSIZE);
                            // ShowText returning 0 means the heading did not fit, so the page is
                            // closed and the heading is shown again at the top of a new one.
                            if (blockComposer.ShowText(String.Format("zu {0}", zuDocId)) == 0)
                            {
                                FinishFirstPage();
                                document.Pages.Add(page);
                                CreateNewPage();
                                baseComposer.SetFont(boldFont, FormMapper.FONTSIZE);
                                blockComposer.ShowText(string.Format("zu {0}", zuDocId));
                            }
                            blockComposer.ShowBreak();
                        }

                        baseComposer.SetFont(normalFont, FormMapper.FONTSIZE);

                        // HINWEIS: Innerhalb einer Zeile können u.U. manuelle Zeilenumbrüche entstehen, wenn mehrere Leerzeichen am Zeilenende stehen.
                        // Ursache sind scheinbar Hyphenation-Probleme. Mehrere Leerzeichen werden in BlockComposer.ShowText() zusammengezogen.
                        // Dies alleine behebt zwar nicht die Ursache, unterdrückt aber die scheinbar fälschlichen Zeilenumbrüche.
                        // Die Ursache für die Hyphenation-Probleme ist nicht geklärt.

                        int showed = ShowTextWithBlockComposer(blockComposer, text);
                        // Continues from the first unshown character on new pages. For example, if
                        // 320 of 500 characters fit, the next page gets text.Substring(320).
                        while (showed < text.Length)
                        {
                            FinishFirstPage();
                            document.Pages.Add(page);
                            CreateNewPage();
                            int current = ShowTextWithBlockComposer(blockComposer, text.Substring(showed));
                            if (current == 0)
                            {
                                break; // more text left to show, but show no more beware of endless loop
                            }
                            showed += current;
                        }

                        // A 14-unit gap separates consecutive items.
                        var size = new SizeF(0, 14);
                        blockComposer.ShowBreak(size);
                    }
                }
                // The last page is added after the loop, since inside it pages are added only when
                // one fills up.
                FinishFirstPage();
                document.Pages.Add(page);

                // With three pages the fields become "Seite 1 / 3" through "Seite 3 / 3".
                for (int i = 0; i < pageNumberFields.Count; i++)
                {
                    pageNumberFields[i].Value = string.Format("Seite {0} / {1}", i + 1, pageNumberFields.Count);
                }
            }
            return document;
        }

        /// <summary>
        /// Shows the content line by line and returns how many of its characters were placed. It
        /// stops at the first line that does not fit fully, so the caller can resume from that
        /// count.
        /// </summary>
        private int ShowTextWithBlockComposer(BlockComposer blockComposer, string content)
        {
            // Every line except the last gets its line break back below, so the counts add up to
            // content.Length; "ab", a line break and "cd" count 2 + the break length + 2 when all
            // fits.
            var lines = content.Split(new String[] { Environment.NewLine }, StringSplitOptions.None);
            // The blank-line spacing is a little smaller than the font size.
            var size = new SizeF(0, (float)FormMapper.FONTSIZE - 3.7f);
            int charactersShown = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                var str = lines[i] + (i < (lines.Length - 1) ? Environment.NewLine : "");
                if (string.IsNullOrWhiteSpace(str))
                {
                    // empty lines (containing only CR/LF) will not be shown or wrongly break the text if there are more than one in a row; show break for spacing
                    blockComposer.ShowBreak(size);
                    // Blank lines are counted in full even though only a break is shown, keeping
                    // the count aligned with the content.
                    charactersShown += str.Length;
                }
                else
                {
                    // multiline strings result in wrong indentation for following lines, wrong character count; use show break to fix them
                    if (str.StartsWith(" "))
                    {
                        // The vertical shift is 0 for the first line and -2 for later ones.
                        blockComposer.ShowBreak(new SizeF(0.1f, (i == 0 ? 0 : -2)));
                    }

                    int subCharactersShown = blockComposer.ShowText(str, new Length(LineExtraYOffset, Length.UnitModeEnum.Absolute));
                    charactersShown += subCharactersShown;
                    // A line that fits only partly ends this call; the returned count then points
                    // inside that line, so the caller resumes mid-line.
                    if (subCharactersShown < str.Length)
                    {
                        break;
                    }
                }
            }
            return charactersShown;
        }

        private Document GetNewPageDocument()
        {
            // Opens the empty template anew on each call, so every page starts from an unfilled
            // form.
            File file = new File(GetTemplate(Mode.Empty));
            return file.Document;
        }

        private Page GetNewPage()
        {
            // Returns only the first page of a freshly opened empty template.
            File file = new File(GetTemplate(Mode.Empty));
            return file.Document.Pages[0];
        }
    }
}
