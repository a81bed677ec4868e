using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// The content of a Word document: its bookmarks, headings, pictures, sections and the documents
    /// inserted into it, changed in its WordprocessingML (DocumentFormat.OpenXml) under the node tree.
    /// A bookmark the document does not hold is left alone.
    /// </summary>
    internal partial class TextDocument
    {
        // The element text was last appended before (a bookmark's end), where AppendParagraphBreak breaks.
        private OpenXmlElement appendCursor;

        public string HierarchicalDocumentName { get; set; }

        private MainDocumentPart MainPart
        {
            get { return UnderlyingDocument.Package.MainDocumentPart; }
        }

        private W.Body Body
        {
            get { return MainPart.Document.Body; }
        }

        public void CopyTo(Stream stream, FileFormat format)
        {
            using (var content = GetDocumentAsStream(format))
            {
                content.CopyTo(stream);
            }
        }

        public void RemoveVariable(string name)
        {
            UnderlyingDocument.Variables.Remove(name);
        }

        public string GetProtectionTypeAsString()
        {
            var protection = MainPart.DocumentSettingsPart?.Settings?.GetFirstChild<W.DocumentProtection>();
            if (protection?.Enforcement == null || !protection.Enforcement.Value || protection.Edit == null)
            {
                return "NoProtection";
            }
            var edit = protection.Edit.Value;
            if (edit == W.DocumentProtectionValues.ReadOnly) return "ReadOnly";
            if (edit == W.DocumentProtectionValues.Comments) return "AllowOnlyComments";
            if (edit == W.DocumentProtectionValues.TrackedChanges) return "AllowOnlyRevisions";
            if (edit == W.DocumentProtectionValues.Forms) return "AllowOnlyFormFields";
            return "NoProtection";
        }

        public void CreateHeading(Aspose.Words.Paragraph paragraph, string text, int level)
        {
            var element = (W.Paragraph)paragraph.Element;
            SetHeadingLevel(element, level);
            element.AppendChild(CreateRun(text, null));
        }

        public Aspose.Words.Node InsertDocument(Aspose.Words.Paragraph paragraph, ITextDocument document)
        {
            OpenXmlElement last = paragraph.Element;
            foreach (var block in ImportBlocks(document, false))
            {
                last.InsertAfterSelf(block);
                last = block;
            }
            // The content takes the place of an empty paragraph.
            if (last != paragraph.Element && paragraph.Element.ChildElements.All(c => c is W.ParagraphProperties))
            {
                paragraph.Element.Remove();
            }
            return UnderlyingDocument.Wrap(last);
        }

        public void UpdateHeadingStyles(int level)
        {
            ShiftHeadings(Body.Descendants<W.Paragraph>().ToList(), level);
        }

        public Aspose.Words.Node RemoveNodes(Aspose.Words.Node startNode, Aspose.Words.Node endNode, bool skipCommentsAndBookmarks)
        {
            return UnderlyingDocument.Wrap(RemoveBetween(startNode.Element, endNode.Element, true, skipCommentsAndBookmarks));
        }

        public void ReplaceBookmarkContent(string bookmarkName, string text, int headingLevelShift = 0)
        {
            W.BookmarkEnd end;
            var start = FindBookmark(bookmarkName, out end);
            if (start == null)
            {
                return;
            }
            // The new text takes the formatting of the first text it replaces.
            var elements = Body.Descendants().ToList();
            int from = elements.IndexOf(start), to = elements.IndexOf(end);
            var formatting = elements.Skip(from + 1).Take(Math.Max(0, to - from - 1)).OfType<W.Run>().FirstOrDefault()?.RunProperties;
            formatting = (W.RunProperties)formatting?.CloneNode(true);
            RemoveBetween(start, end, false, false);
            InsertInline(end, CreateRun(text, formatting));
            var paragraph = end.Ancestors<W.Paragraph>().FirstOrDefault();
            if (paragraph != null)
            {
                ShiftHeadings(new[] { paragraph }, headingLevelShift);
            }
        }

        public void RemoveBookmarkContent(string bookmarkName)
        {
            W.BookmarkEnd end;
            var start = FindBookmark(bookmarkName, out end);
            if (start != null)
            {
                RemoveBetween(start, end, false, false);
            }
        }

        public void ClearBookmarkContent(string bookmarkName)
        {
            RemoveBookmarkContent(bookmarkName);
        }

        public void RemoveBookmarkAndVariable(string bookmarkName)
        {
            W.BookmarkEnd end;
            var start = FindBookmark(bookmarkName, out end);
            if (start != null)
            {
                start.Remove();
                end.Remove();
            }
            RemoveVariable(bookmarkName);
        }

        public void RemoveBookmarkAndContent(string bookmarkName)
        {
            W.BookmarkEnd end;
            var start = FindBookmark(bookmarkName, out end);
            if (start == null)
            {
                return;
            }
            var cut = RemoveBetween(start, end, true, false);
            // A paragraph that held nothing but the bookmark goes with it, unless a cell or the body needs it.
            if (cut != null && !HasContent(cut) && cut.Parent != null && cut.Parent.Elements<W.Paragraph>().Count() > 1)
            {
                cut.Remove();
            }
        }

        public void AppendTextToBookmark(string bookmarkName, string text, bool bold, bool italic)
        {
            W.BookmarkEnd end;
            if (FindBookmark(bookmarkName, out end) == null)
            {
                return;
            }
            var formatting = new W.RunProperties();
            if (bold)
            {
                formatting.Append(new W.Bold());
            }
            if (italic)
            {
                formatting.Append(new W.Italic());
            }
            InsertInline(end, CreateRun(text, formatting));
            appendCursor = end;
        }

        public void AppendParagraphBreak()
        {
            if (appendCursor?.Parent is W.Paragraph)
            {
                SplitParagraphBefore(appendCursor);
            }
        }

        public void AppendDocumentContentWithoutBreaksToBookmark(string bookmarkName, ITextDocument document, int headingLevelShift,
            double leftIndent = 0, string fontName = null, double fontSize = 0, double spaceAfter = 0)
        {
            W.BookmarkEnd end;
            if (FindBookmark(bookmarkName, out end) == null)
            {
                return;
            }
            var blocks = ImportBlocks(document, true);
            if (blocks.Count == 0)
            {
                return;
            }
            var paragraphs = blocks.SelectMany(b => b is W.Paragraph ? new[] { (W.Paragraph)b } : b.Descendants<W.Paragraph>()).ToList();
            ShiftHeadings(paragraphs, headingLevelShift);
            foreach (var paragraph in paragraphs)
            {
                var properties = paragraph.ParagraphProperties ?? paragraph.PrependChild(new W.ParagraphProperties());
                if (leftIndent > 0)
                {
                    properties.Indentation = new W.Indentation { Left = Twips(leftIndent) };
                }
                if (spaceAfter > 0)
                {
                    var spacing = properties.SpacingBetweenLines ?? (properties.SpacingBetweenLines = new W.SpacingBetweenLines());
                    spacing.After = Twips(spaceAfter);
                }
                foreach (var run in paragraph.Descendants<W.Run>())
                {
                    var runProperties = run.RunProperties ?? run.PrependChild(new W.RunProperties());
                    if (!string.IsNullOrEmpty(fontName))
                    {
                        runProperties.RunFonts = new W.RunFonts { Ascii = fontName, HighAnsi = fontName, ComplexScript = fontName };
                    }
                    if (fontSize > 0)
                    {
                        runProperties.FontSize = new W.FontSize { Val = ((int)Math.Round(fontSize * 2)).ToString(CultureInfo.InvariantCulture) };
                    }
                }
            }
            InsertBlocks(end, blocks);
            appendCursor = end;
        }

        public void GenerateWeblink(string bookmarkName, string hyperlink, string alias)
        {
            W.BookmarkEnd end;
            var start = FindBookmark(bookmarkName, out end);
            if (start == null)
            {
                return;
            }
            RemoveBetween(start, end, false, false);
            Uri address;
            if (!Uri.TryCreate(hyperlink, UriKind.Absolute, out address))
            {
                address = new Uri(hyperlink ?? string.Empty, UriKind.Relative);
            }
            var formatting = new W.RunProperties(new W.RunStyle { Val = "Hyperlink" }, new W.Color { Val = "0563C1" }, new W.Underline { Val = W.UnderlineValues.Single });
            var link = new W.Hyperlink(CreateRun(string.IsNullOrEmpty(alias) ? hyperlink : alias, formatting))
            {
                Id = MainPart.AddHyperlinkRelationship(address, true).Id
            };
            InsertInline(end, link);
        }

        public void InsertRTF(Aspose.Words.Paragraph paragraph, string rtf)
        {
            var blocks = ImportBlocks(new DocumentFactory().LoadTextDocumentFromRTFString(rtf), true);
            var element = (W.Paragraph)paragraph.Element;
            var first = blocks.FirstOrDefault() as W.Paragraph;
            if (first != null)
            {
                blocks.RemoveAt(0);
                foreach (var child in first.ChildElements.Where(c => !(c is W.ParagraphProperties)).ToList())
                {
                    child.Remove();
                    element.AppendChild(child);
                }
            }
            OpenXmlElement last = element;
            foreach (var block in blocks)
            {
                last.InsertAfterSelf(block);
                last = block;
            }
        }

        public void UpdateImageShapeByName(string shapeName, byte[] imageBytes, bool allowUpscaling)
        {
            foreach (var properties in MainPart.Document.Descendants<DW.DocProperties>().Where(p => p.Name?.Value == shapeName).ToList())
            {
                var blip = properties.Parent.Descendants<A.Blip>().FirstOrDefault();
                var extent = properties.Parent.GetFirstChild<DW.Extent>();
                if (blip == null || extent == null)
                {
                    continue;
                }
                var part = MainPart.AddImagePart(ImageType(imageBytes));
                using (var data = new MemoryStream(imageBytes))
                {
                    part.FeedData(data);
                }
                var oldId = blip.Embed?.Value;
                blip.Embed = MainPart.GetIdOfPart(part);
                // The image shown before goes where no other picture shows it.
                if (oldId != null && !MainPart.Document.Descendants<A.Blip>().Any(b => b.Embed?.Value == oldId))
                {
                    MainPart.DeletePart(oldId);
                }

                // The image fills its frame as far as its proportions allow; a smaller image keeps its
                // own size unless it may be enlarged. Its own size: its pixels at its resolution, in EMU.
                double width, height;
                using (var image = System.Drawing.Image.FromStream(new MemoryStream(imageBytes)))
                {
                    width = image.Width * 914400.0 / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96);
                    height = image.Height * 914400.0 / (image.VerticalResolution > 0 ? image.VerticalResolution : 96);
                }
                double scale = Math.Min(extent.Cx.Value / width, extent.Cy.Value / height);
                if (scale > 1 && !allowUpscaling)
                {
                    scale = 1;
                }
                long cx = (long)(width * scale), cy = (long)(height * scale);
                extent.Cx = cx;
                extent.Cy = cy;
                foreach (var extents in properties.Parent.Descendants<A.Extents>())
                {
                    extents.Cx = cx;
                    extents.Cy = cy;
                }
            }
        }

        public void RenameShapes(string shapeName, string newShapeName)
        {
            foreach (var properties in MainPart.Document.Descendants<DW.DocProperties>().Where(p => p.Name?.Value == shapeName))
            {
                properties.Name = newShapeName;
            }
        }

        public IEnumerable<HeadingWithChildren> GetHeadingsWithChildren(int headingLevel, IEnumerable<int> sectionIndices, bool documentExists, string serverFilePath)
        {
            var sections = GetSections();
            var selected = sectionIndices.Where(i => i >= 1 && i <= sections.Count).Distinct().OrderBy(i => i).ToList();
            var headings = new List<HeadingWithChildren>();
            HeadingWithChildren current = null;
            var children = new StringBuilder();
            Action close = () =>
            {
                if (current != null)
                {
                    current.ChildrenContentRtf = RtfConverter.ConvertFromPlainText(children.ToString().TrimEnd('\r', '\n'), "Calibri", 11 * 96 / 72.0);
                    headings.Add(current);
                }
                current = null;
                children.Clear();
            };
            foreach (var block in selected.SelectMany(i => sections[i - 1]))
            {
                var paragraph = block as W.Paragraph;
                int level = paragraph == null ? 0 : GetHeadingLevel(paragraph);
                if (level == headingLevel)
                {
                    close();
                    current = new HeadingWithChildren { Heading = GetText(paragraph).Trim() };
                }
                else if (level > 0 && level < headingLevel)
                {
                    close();
                }
                else if (current != null)
                {
                    children.AppendLine(GetText(block));
                }
            }
            close();

            if (!documentExists && !string.IsNullOrEmpty(serverFilePath))
            {
                for (int i = 1; i <= sections.Count; i++)
                {
                    if (!selected.Contains(i))
                    {
                        sections[i - 1].ForEach(b => b.Remove());
                    }
                }
                SaveAs(serverFilePath);
            }
            return headings;
        }

        public IEnumerable<string> GetSectionNames()
        {
            return GetSections().Select((blocks, i) => blocks.Select(GetText).Select(t => t.Trim()).FirstOrDefault(t => t.Length > 0)
                                                       ?? (i + 1).ToString(CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// The document's text, a line for each paragraph (a table's cells parted by tabs).
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, Body.ChildElements.Where(b => !(b is W.SectionProperties)).Select(GetText)).TrimEnd();
        }

        /// <summary>
        /// The blocks of the body by section: a section ends with the paragraph that holds its properties.
        /// </summary>
        private List<List<OpenXmlElement>> GetSections()
        {
            var sections = new List<List<OpenXmlElement>> { new List<OpenXmlElement>() };
            foreach (var block in Body.ChildElements.Where(b => !(b is W.SectionProperties)))
            {
                sections.Last().Add(block);
                if ((block as W.Paragraph)?.ParagraphProperties?.SectionProperties != null)
                {
                    sections.Add(new List<OpenXmlElement>());
                }
            }
            if (sections.Count > 1 && sections.Last().Count == 0)
            {
                sections.RemoveAt(sections.Count - 1);
            }
            return sections;
        }

        private static string GetText(OpenXmlElement block)
        {
            var table = block as W.Table;
            if (table != null)
            {
                return string.Join(Environment.NewLine, table.Elements<W.TableRow>().Select(r => string.Join("\t", r.Elements<W.TableCell>().Select(c =>
                    string.Join(" ", c.Elements<W.Paragraph>().Select(GetText))))));
            }
            var text = new StringBuilder();
            foreach (var element in block.Descendants())
            {
                if (element is W.Text)
                    text.Append(((W.Text)element).Text);
                else if (element is W.TabChar)
                    text.Append('\t');
                else if (element is W.Break)
                    text.Append(Environment.NewLine);
            }
            return text.ToString();
        }

        private W.BookmarkStart FindBookmark(string bookmarkName, out W.BookmarkEnd end)
        {
            var start = MainPart.Document.Descendants<W.BookmarkStart>().FirstOrDefault(b => b.Name?.Value == bookmarkName);
            end = start == null ? null : MainPart.Document.Descendants<W.BookmarkEnd>().FirstOrDefault(e => e.Id?.Value == start.Id?.Value);
            return end == null ? null : start;
        }

        private static W.Run CreateRun(string text, W.RunProperties formatting)
        {
            var run = new W.Run();
            if (formatting != null)
            {
                run.Append(formatting);
            }
            var lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    run.Append(new W.Break());
                }
                run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return run;
        }

        private static string Twips(double points)
        {
            return ((int)Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture);
        }

        private static bool IsProperties(OpenXmlElement element)
        {
            return element is W.ParagraphProperties || element is W.RunProperties || element is W.TableProperties || element is W.TableGrid ||
                   element is W.TableRowProperties || element is W.TableCellProperties || element is W.SectionProperties;
        }

        private static bool IsMark(OpenXmlElement element)
        {
            return element is W.BookmarkStart || element is W.BookmarkEnd || element is W.CommentRangeStart || element is W.CommentRangeEnd;
        }

        /// <summary>
        /// Whether the paragraph shows anything (text, a picture, a field …), not only marks.
        /// </summary>
        private static bool HasContent(OpenXmlElement paragraph)
        {
            return paragraph.ChildElements.Any(c => !IsProperties(c) && !IsMark(c));
        }

        /// <summary>
        /// Inserts the run (or link) before the mark; a mark between paragraphs gets a paragraph for it.
        /// </summary>
        private static void InsertInline(OpenXmlElement mark, OpenXmlElement inline)
        {
            if (mark.Parent is W.Paragraph)
            {
                mark.InsertBeforeSelf(inline);
            }
            else
            {
                mark.InsertBeforeSelf(new W.Paragraph(inline));
            }
        }

        /// <summary>
        /// Ends the mark's paragraph before the mark: the mark and what follows it go on in a new
        /// paragraph of the same formatting, which is returned.
        /// </summary>
        private static W.Paragraph SplitParagraphBefore(OpenXmlElement mark)
        {
            var paragraph = (W.Paragraph)mark.Parent;
            var rest = new W.Paragraph();
            if (paragraph.ParagraphProperties != null)
            {
                rest.Append(paragraph.ParagraphProperties.CloneNode(true));
                rest.ParagraphProperties.SectionProperties = null;
            }
            foreach (var element in new[] { mark }.Concat(mark.ElementsAfter()).ToList())
            {
                element.Remove();
                rest.Append(element);
            }
            paragraph.InsertAfterSelf(rest);
            return rest;
        }

        /// <summary>
        /// Inserts the blocks before the mark, in paragraphs of their own: the mark's paragraph is
        /// split there, and its part before the mark goes where it shows nothing (its marks move to
        /// the first block).
        /// </summary>
        private static void InsertBlocks(OpenXmlElement mark, IList<OpenXmlElement> blocks)
        {
            if (!(mark.Parent is W.Paragraph))
            {
                foreach (var block in blocks)
                {
                    mark.InsertBeforeSelf(block);
                }
                return;
            }
            var rest = SplitParagraphBefore(mark);
            var before = (W.Paragraph)rest.PreviousSibling();
            foreach (var block in blocks)
            {
                rest.InsertBeforeSelf(block);
            }
            var first = blocks[0] as W.Paragraph;
            if (first != null && !HasContent(before))
            {
                OpenXmlElement at = first.ParagraphProperties;
                foreach (var element in before.ChildElements.Where(IsMark).ToList())
                {
                    element.Remove();
                    if (at == null)
                        first.PrependChild(element);
                    else
                        at.InsertAfterSelf(element);
                    at = element;
                }
                before.Remove();
            }
        }

        /// <summary>
        /// Removes what stands between the two elements (with inclusive, they too); with keepMarks the
        /// bookmark and comment marks among it stay, at the cut. Two paragraphs the cut joins become
        /// one. Returns the paragraph at the cut.
        /// </summary>
        private static W.Paragraph RemoveBetween(OpenXmlElement from, OpenXmlElement to, bool inclusive, bool keepMarks)
        {
            var fromPath = from.Ancestors().Reverse().Concat(new[] { from }).ToList();
            var toPath = to.Ancestors().Reverse().Concat(new[] { to }).ToList();
            int depth = 0;
            while (depth < fromPath.Count && depth < toPath.Count && fromPath[depth] == toPath[depth])
            {
                depth++;
            }
            var common = fromPath[depth - 1];
            if (depth == fromPath.Count || depth == toPath.Count)
            {
                // One holds the other: the same element.
                var paragraph = common as W.Paragraph ?? common.Ancestors<W.Paragraph>().FirstOrDefault();
                if (inclusive)
                {
                    common.Remove();
                }
                return paragraph;
            }
            OpenXmlElement first = fromPath[depth], last = toPath[depth];

            var removed = new List<OpenXmlElement>();
            for (var e = first.NextSibling(); e != null && e != last; e = e.NextSibling())
                removed.Add(e);
            for (int k = fromPath.Count - 1; k > depth; k--)
                for (var e = fromPath[k].NextSibling(); e != null; e = e.NextSibling())
                    removed.Add(e);
            for (int k = toPath.Count - 1; k > depth; k--)
                for (var e = toPath[k].PreviousSibling(); e != null; e = e.PreviousSibling())
                    removed.Add(e);
            // The other mark of a bookmark whose start or end is removed goes with it.
            var removedIds = new[] { from, to }.Where(e => inclusive && (e is W.BookmarkStart || e is W.BookmarkEnd))
                                               .Select(e => e.GetAttribute("id", e.NamespaceUri).Value).ToList();
            var kept = new List<OpenXmlElement>();
            foreach (var element in removed.Where(e => !IsProperties(e)))
            {
                if (keepMarks)
                {
                    kept.AddRange((IsMark(element) ? new[] { element } : element.Descendants().Where(IsMark))
                        .Where(e => !((e is W.BookmarkStart || e is W.BookmarkEnd) && removedIds.Contains(e.GetAttribute("id", e.NamespaceUri).Value))).ToList());
                }
                element.Remove();
            }
            kept.Where(e => e.Parent != null).ToList().ForEach(e => e.Remove());
            if (inclusive)
            {
                from.Remove();
                to.Remove();
            }

            W.Paragraph cut;
            if (common is W.Paragraph)
            {
                cut = (W.Paragraph)common;
                cut.Append(kept);
                return cut;
            }
            var firstParagraph = first.Parent != null ? first as W.Paragraph : null;
            var lastParagraph = last.Parent != null ? last as W.Paragraph : null;
            cut = firstParagraph ?? lastParagraph;
            if (cut == null)
            {
                cut = new W.Paragraph();
                if (first.Parent != null)
                    first.InsertAfterSelf(cut);
                else if (last.Parent != null)
                    last.InsertBeforeSelf(cut);
                else
                    common.InsertAt(cut, common.ChildElements.TakeWhile(c => !(c is W.SectionProperties)).Count());
            }
            if (cut == firstParagraph)
            {
                cut.Append(kept);
                if (lastParagraph != null)
                {
                    foreach (var element in lastParagraph.ChildElements.Where(c => !(c is W.ParagraphProperties)).ToList())
                    {
                        element.Remove();
                        cut.Append(element);
                    }
                    lastParagraph.Remove();
                }
            }
            else
            {
                OpenXmlElement at = cut.ParagraphProperties;
                foreach (var element in kept)
                {
                    if (at == null)
                        cut.PrependChild(element);
                    else
                        at.InsertAfterSelf(element);
                    at = element;
                }
            }
            return cut;
        }

        /// <summary>
        /// Copies of the body blocks of the other document, ready to stand in this one: their pictures,
        /// links and styles brought along, bookmark and picture ids made unique here, lists this
        /// document does not define and section properties dropped; withoutBreaks drops page breaks too.
        /// </summary>
        private List<OpenXmlElement> ImportBlocks(ITextDocument document, bool withoutBreaks)
        {
            var source = document.UnderlyingDocument.Package.MainDocumentPart;
            var main = MainPart;
            var blocks = source.Document.Body.ChildElements.Where(b => !(b is W.SectionProperties)).Select(b => b.CloneNode(true)).ToList();
            var lists = main.NumberingDefinitionsPart?.Numbering?.Elements<W.NumberingInstance>().Select(n => n.NumberID?.Value).ToList();
            int bookmarkId = main.Document.Descendants<W.BookmarkStart>().Select(b => { int n; return int.TryParse(b.Id?.Value, out n) ? n : 0; }).DefaultIfEmpty(0).Max();
            uint pictureId = main.Document.Descendants<DW.DocProperties>().Select(p => p.Id?.Value ?? 0).DefaultIfEmpty(0u).Max();
            var bookmarkIds = new Dictionary<string, string>();
            var styleIds = new HashSet<string>();
            foreach (var block in blocks)
            {
                foreach (var element in block.Descendants<W.SectionProperties>().ToList())
                    element.Remove();
                if (withoutBreaks)
                {
                    foreach (var element in block.Descendants<W.Break>().Where(b => b.Type != null && b.Type.Value == W.BreakValues.Page).ToList())
                        element.Remove();
                    foreach (var element in block.Descendants<W.PageBreakBefore>().ToList())
                        element.Remove();
                }
                foreach (var blip in block.Descendants<A.Blip>().Where(b => b.Embed != null))
                {
                    var image = source.GetPartById(blip.Embed.Value) as ImagePart;
                    if (image == null)
                        continue;
                    var copy = main.AddImagePart(image.ContentType);
                    using (var data = image.GetStream())
                        copy.FeedData(data);
                    blip.Embed = main.GetIdOfPart(copy);
                }
                foreach (var link in block.Descendants<W.Hyperlink>().Where(h => h.Id != null))
                {
                    var relationship = source.HyperlinkRelationships.FirstOrDefault(r => r.Id == link.Id.Value);
                    link.Id = relationship == null ? null : main.AddHyperlinkRelationship(relationship.Uri, relationship.IsExternal).Id;
                }
                foreach (var numbering in block.Descendants<W.NumberingProperties>().ToList())
                {
                    var numberId = numbering.NumberingId?.Val?.Value;
                    if (numberId != null && numberId != 0 && (lists == null || !lists.Contains(numberId)))
                        numbering.Remove();
                }
                foreach (var mark in block.Descendants().Where(e => e is W.BookmarkStart || e is W.BookmarkEnd))
                {
                    var id = mark.GetAttribute("id", mark.NamespaceUri).Value;
                    string newId;
                    if (!bookmarkIds.TryGetValue(id, out newId))
                        bookmarkIds[id] = newId = (++bookmarkId).ToString(CultureInfo.InvariantCulture);
                    mark.SetAttribute(new OpenXmlAttribute("w", "id", mark.NamespaceUri, newId));
                }
                foreach (var properties in block.Descendants<DW.DocProperties>())
                    properties.Id = ++pictureId;
                foreach (var style in block.Descendants<W.ParagraphStyleId>().Select(s => s.Val?.Value).Concat(block.Descendants<W.RunStyle>().Select(s => s.Val?.Value)))
                    if (style != null)
                        styleIds.Add(style);
            }
            // Styles the copied content names and this document lacks come along from the other one.
            var sourceStyles = source.StyleDefinitionsPart?.Styles;
            if (sourceStyles != null)
            {
                var styles = Styles();
                foreach (var style in sourceStyles.Elements<W.Style>().Where(s => styleIds.Contains(s.StyleId?.Value)))
                    if (!styles.Elements<W.Style>().Any(s => s.StyleId?.Value == style.StyleId.Value))
                        styles.Append(style.CloneNode(true));
            }
            return blocks;
        }

        private W.Styles Styles()
        {
            var part = MainPart.StyleDefinitionsPart ?? MainPart.AddNewPart<StyleDefinitionsPart>();
            return part.Styles ?? (part.Styles = new W.Styles());
        }

        /// <summary>
        /// The heading level of the paragraph (1 to 9; 0 for none): that of its style ("heading n"),
        /// else its outline level.
        /// </summary>
        private int GetHeadingLevel(W.Paragraph paragraph)
        {
            var styleId = paragraph.ParagraphProperties?.ParagraphStyleId?.Val?.Value;
            if (styleId != null)
            {
                var style = MainPart.StyleDefinitionsPart?.Styles?.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == styleId);
                var match = Regex.Match(style?.StyleName?.Val?.Value ?? styleId, @"^heading\s*([1-9])$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                }
            }
            var outline = paragraph.ParagraphProperties?.OutlineLevel?.Val?.Value;
            return outline != null && outline < 9 ? outline.Value + 1 : 0;
        }

        /// <summary>
        /// Gives the paragraph the heading style of the level (1 to 9), adding the style where the
        /// document has none.
        /// </summary>
        private void SetHeadingLevel(W.Paragraph paragraph, int level)
        {
            level = Math.Max(1, Math.Min(9, level));
            var styles = Styles();
            var name = "heading " + level;
            var style = styles.Elements<W.Style>().FirstOrDefault(s => string.Equals(s.StyleName?.Val?.Value, name, StringComparison.OrdinalIgnoreCase));
            if (style == null)
            {
                style = new W.Style(
                    new W.StyleName { Val = name },
                    new W.BasedOn { Val = "Normal" },
                    new W.NextParagraphStyle { Val = "Normal" },
                    new W.PrimaryStyle(),
                    new W.StyleParagraphProperties(new W.KeepNext(), new W.OutlineLevel { Val = level - 1 }),
                    new W.StyleRunProperties(new W.Bold(), new W.FontSize { Val = (32 - 2 * Math.Min(level, 5)).ToString(CultureInfo.InvariantCulture) }))
                {
                    Type = W.StyleValues.Paragraph,
                    StyleId = "Heading" + level
                };
                styles.Append(style);
            }
            var properties = paragraph.ParagraphProperties ?? paragraph.PrependChild(new W.ParagraphProperties());
            properties.ParagraphStyleId = new W.ParagraphStyleId { Val = style.StyleId.Value };
        }

        private void ShiftHeadings(IEnumerable<W.Paragraph> paragraphs, int shift)
        {
            if (shift == 0)
            {
                return;
            }
            foreach (var paragraph in paragraphs)
            {
                int level = GetHeadingLevel(paragraph);
                if (level > 0)
                {
                    SetHeadingLevel(paragraph, level + shift);
                }
            }
        }

        internal static PartTypeInfo ImageType(byte[] bytes)
        {
            if (bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)
                return ImagePartType.Jpeg;
            if (bytes.Length > 3 && bytes[0] == (byte)'G' && bytes[1] == (byte)'I' && bytes[2] == (byte)'F')
                return ImagePartType.Gif;
            if (bytes.Length > 2 && bytes[0] == (byte)'B' && bytes[1] == (byte)'M')
                return ImagePartType.Bmp;
            return ImagePartType.Png;
        }
    }
}
