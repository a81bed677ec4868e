/*
 * Edits a loaded Aspose.Words node tree and reads text out of it. Each bookmark method looks the
 * bookmark up by name and returns quietly when it is absent, then works around its start and end
 * marks through RemoveBetween, BuilderAt and InsertBlocks. Other documents come in as copies made
 * by ImportBlocks, and their headings move with ShiftHeadings. ToString, GetSectionNames and
 * GetHeadingsWithChildren read body blocks through Blocks, GetSections and GetText. The
 * appendCursor field is set by the two append methods and read by AppendParagraphBreak, so a break
 * only takes effect after an append.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// The content of a Word document: its bookmarks, headings, pictures, sections and the documents
    /// inserted into it, changed through the node tree.
    /// A bookmark the document does not hold is left alone.
    /// </summary>
    internal partial class TextDocument
    {
        // The node text was last appended before (a bookmark's end), where AppendParagraphBreak breaks.
        private Node appendCursor;

        public string HierarchicalDocumentName { get; set; }

        public void CopyTo(Stream stream, FileFormat format)
        {
            // The converted stream is disposed here; the caller's stream stays open and is written
            // from its current position.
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
            // The enum member's name, so the value is one of the names the interface lists.
            return UnderlyingDocument.ProtectionType.ToString();
        }

        public void CreateHeading(Paragraph paragraph, string text, int level)
        {
            // The level is clamped to 1..9 and added to Heading1, relying on Heading1 to Heading9
            // being consecutive: level 3 gives Heading3, while 0 gives Heading1 and 12 gives
            // Heading9.
            paragraph.ParagraphFormat.StyleIdentifier = StyleIdentifier.Heading1 + (Math.Max(1, Math.Min(9, level)) - 1);
            // The text is appended after anything the paragraph already holds; the new run carries
            // no font formatting of its own.
            paragraph.AppendChild(new Run(UnderlyingDocument, text));
        }

        public Node InsertDocument(Paragraph paragraph, ITextDocument document)
        {
            Node last = paragraph;
            // Page breaks are kept. Each block goes after the one inserted before it, so the other
            // document's order is preserved.
            foreach (var block in ImportBlocks(document, false))
            {
                last.ParentNode.InsertAfter(block, last);
                last = block;
            }
            // The content takes the place of an empty paragraph.
            if (last != paragraph && !paragraph.HasChildNodes)
            {
                // Removed only when something was inserted and the paragraph has no child at all,
                // not even a bookmark mark.
                paragraph.Remove();
            }
            // Returns the paragraph itself when the other document has no body blocks.
            return last;
        }

        public void UpdateHeadingStyles(int level)
        {
            // The deep search covers every paragraph in the document, including those in tables,
            // headers and footers.
            ShiftHeadings(UnderlyingDocument.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>().ToList(), level);
        }

        public Node RemoveNodes(Node startNode, Node endNode, bool skipCommentsAndBookmarks)
        {
            // Inclusive: the start and end nodes are removed together with everything between
            // them.
            return RemoveBetween(startNode, endNode, true, skipCommentsAndBookmarks);
        }

        public void ReplaceBookmarkContent(string bookmarkName, string text, int headingLevelShift = 0)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                return;
            }
            // The new text takes the formatting of the first text it replaces.
            Run first = null;
            // A pre-order walk from the start mark stops at the first run or at the end mark, so
            // an empty bookmark leaves first null.
            for (var node = bookmark.BookmarkStart.NextPreOrder(UnderlyingDocument); first == null && node != null && node != bookmark.BookmarkEnd; node = node.NextPreOrder(UnderlyingDocument))
            {
                first = node as Run;
            }
            // The clone keeps the run's font; its old text is overwritten on the next line.
            var run = first == null ? new Run(UnderlyingDocument, text) : (Run)first.Clone(true);
            run.Text = text;
            // The marks stay and any marks nested inside the content go with it, so the bookmark
            // survives, empty.
            RemoveBetween(bookmark.BookmarkStart, bookmark.BookmarkEnd, false, false);
            // BuilderAt places the run just before the end mark, inside the bookmark, creating a
            // paragraph if the mark stands between blocks.
            BuilderAt(bookmark.BookmarkEnd).InsertNode(run);
            // The heading shift applies to the paragraph holding the end mark; a shift of 0
            // changes nothing.
            var paragraph = Ancestor<Paragraph>(bookmark.BookmarkEnd);
            if (paragraph != null)
            {
                ShiftHeadings(new[] { paragraph }, headingLevelShift);
            }
        }

        public void RemoveBookmarkContent(string bookmarkName)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark != null)
            {
                // Not inclusive, so both marks remain; if the content spanned paragraphs, the ones
                // at the cut are joined.
                RemoveBetween(bookmark.BookmarkStart, bookmark.BookmarkEnd, false, false);
            }
        }

        public void ClearBookmarkContent(string bookmarkName)
        {
            RemoveBookmarkContent(bookmarkName);
        }

        public void RemoveBookmarkAndVariable(string bookmarkName)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark != null)
            {
                bookmark.BookmarkStart.Remove();
                bookmark.BookmarkEnd.Remove();
            }
            // The variable is removed even when the document has no such bookmark.
            RemoveVariable(bookmarkName);
        }

        public void RemoveBookmarkAndContent(string bookmarkName)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                return;
            }
            // Inclusive, so both marks go along with the content; the returned paragraph is the
            // one where the content stood.
            var cut = RemoveBetween(bookmark.BookmarkStart, bookmark.BookmarkEnd, true, false);
            // A paragraph that held nothing but the bookmark goes with it, unless a cell or the body needs it.
            if (cut != null && !HasContent(cut) && cut.ParentNode != null && cut.ParentNode.GetChildNodes(NodeType.Paragraph, false).Count > 1)
            {
                // The count includes this paragraph itself, so it is removed only when its
                // container holds another paragraph.
                cut.Remove();
            }
        }

        public void AppendTextToBookmark(string bookmarkName, string text, bool bold, bool italic)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                return;
            }
            // A new builder is created on each call, so bold and italic affect only this text.
            // Writing before the end mark keeps successive appends inside the bookmark, in call
            // order.
            var builder = BuilderAt(bookmark.BookmarkEnd);
            builder.Font.Bold = bold;
            builder.Font.Italic = italic;
            builder.Write(text);
            appendCursor = bookmark.BookmarkEnd;
        }

        public void AppendParagraphBreak()
        {
            // Does nothing before the first append, or when the end mark stands outside a
            // paragraph.
            if (appendCursor?.ParentNode is Paragraph)
            {
                // Text already written stays in the old paragraph while the end mark moves to the
                // new one, so later appends start a fresh paragraph.
                SplitParagraphBefore(appendCursor);
            }
        }

        public void AppendDocumentContentWithoutBreaksToBookmark(string bookmarkName, ITextDocument document, int headingLevelShift,
            double leftIndent = 0, string fontName = null, double fontSize = 0, double spaceAfter = 0)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                return;
            }
            // An empty source returns here without moving appendCursor, so a following
            // AppendParagraphBreak acts on the previous append.
            var blocks = ImportBlocks(document, true);
            if (blocks.Count == 0)
            {
                return;
            }
            // This includes paragraphs nested in tables, so indentation, spacing and font reach
            // table text too.
            var paragraphs = blocks.SelectMany(Paragraphs).ToList();
            ShiftHeadings(paragraphs, headingLevelShift);
            foreach (var paragraph in paragraphs)
            {
                // Zero or negative values leave the imported formatting unchanged; the same holds
                // for an empty font name below.
                if (leftIndent > 0)
                {
                    paragraph.ParagraphFormat.LeftIndent = leftIndent;
                }
                if (spaceAfter > 0)
                {
                    paragraph.ParagraphFormat.SpaceAfter = spaceAfter;
                }
                // Deep, so runs inside fields or hyperlinks also take the font.
                foreach (Run run in paragraph.GetChildNodes(NodeType.Run, true))
                {
                    if (!string.IsNullOrEmpty(fontName))
                    {
                        run.Font.Name = fontName;
                    }
                    if (fontSize > 0)
                    {
                        run.Font.Size = fontSize;
                    }
                }
            }
            // Inserted before the end mark, so the bookmark now spans the new paragraphs.
            InsertBlocks(bookmark.BookmarkEnd, blocks);
            appendCursor = bookmark.BookmarkEnd;
        }

        public void GenerateWeblink(string bookmarkName, string hyperlink, string alias)
        {
            var bookmark = UnderlyingDocument.Range.Bookmarks[bookmarkName];
            if (bookmark == null)
            {
                return;
            }
            // The old content is cleared but the marks are kept; the link is then written before
            // the end mark.
            RemoveBetween(bookmark.BookmarkStart, bookmark.BookmarkEnd, false, false);
            var builder = BuilderAt(bookmark.BookmarkEnd);
            // The builder's colour and underline are applied to the link text that follows.
            builder.Font.Color = System.Drawing.Color.FromArgb(0x05, 0x63, 0xC1);
            builder.Font.Underline = Underline.Single;
            // The alias is shown when given, otherwise the address; a null address becomes empty,
            // and false marks the target as a URL rather than a bookmark.
            builder.InsertHyperlink(string.IsNullOrEmpty(alias) ? hyperlink : alias, hyperlink ?? string.Empty, false);
        }

        public void InsertRTF(Paragraph paragraph, string rtf)
        {
            // The RTF becomes a new document via LoadTextDocumentFromRTFString, and its blocks are
            // copied in without page breaks.
            var blocks = ImportBlocks(new DocumentFactory().LoadTextDocumentFromRTFString(rtf), true);
            // When the first block is a table, nothing is merged and every block follows the
            // paragraph.
            var first = blocks.FirstOrDefault() as Paragraph;
            if (first != null)
            {
                blocks.RemoveAt(0);
                // The first RTF paragraph's children join the end of the given paragraph, so that
                // paragraph's formatting wins; ToList is needed because moving children changes
                // the collection.
                foreach (var child in first.ChildNodes.ToList())
                {
                    paragraph.AppendChild(child);
                }
            }
            Node last = paragraph;
            foreach (var block in blocks)
            {
                // The remaining blocks follow the paragraph in their original order.
                last.ParentNode.InsertAfter(block, last);
                last = block;
            }
        }

        public void UpdateImageShapeByName(string shapeName, byte[] imageBytes, bool allowUpscaling)
        {
            // Matches exact names on shapes that already hold an image; other shapes of that name
            // are left alone.
            foreach (var shape in UnderlyingDocument.GetChildNodes(NodeType.Shape, true).OfType<Shape>().Where(s => s.Name == shapeName && s.HasImage).ToList())
            {
                shape.ImageData.SetImage(new MemoryStream(imageBytes));

                // The image fills its frame as far as its proportions allow; a smaller image keeps its
                // own size unless it may be enlarged. Its own size: its pixels at its resolution.
                var size = shape.ImageData.ImageSize;
                // For example, a 200×100 pt frame holding a 400×100 pt image gives min(0.5, 1) =
                // 0.5, so the picture becomes 200×50. A 50×25 image gives 4, which falls back to 1
                // unless upscaling is allowed.
                double scale = Math.Min(shape.Width / size.WidthPoints, shape.Height / size.HeightPoints);
                if (scale > 1 && !allowUpscaling)
                {
                    scale = 1;
                }
                // The frame takes the image's proportions, so a later call fits the next image
                // into this new frame.
                shape.Width = size.WidthPoints * scale;
                shape.Height = size.HeightPoints * scale;
            }
        }

        public void RenameShapes(string shapeName, string newShapeName)
        {
            foreach (var shape in UnderlyingDocument.GetChildNodes(NodeType.Shape, true).OfType<Shape>().Where(s => s.Name == shapeName))
            {
                // The == comparison is ordinal and case-sensitive.
                shape.Name = newShapeName;
            }
        }

        public IEnumerable<HeadingWithChildren> GetHeadingsWithChildren(int headingLevel, IEnumerable<int> sectionIndices, bool documentExists, string serverFilePath)
        {
            var sections = GetSections();
            // Out-of-range indices are dropped, duplicates collapse and order is ascending: {3, 1,
            // 1, 9} over two sections gives {1}.
            var selected = sectionIndices.Where(i => i >= 1 && i <= sections.Count).Distinct().OrderBy(i => i).ToList();
            var headings = new List<HeadingWithChildren>();
            HeadingWithChildren current = null;
            var children = new StringBuilder();
            // Finishes the open heading: its collected lines, less trailing line ends, become RTF
            // in Calibri at size 11 × 96 / 72 ≈ 14.67. Then it clears the state for the next
            // heading.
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
                var paragraph = block as Paragraph;
                // Tables and other non-paragraph blocks count as level 0, so they are collected as
                // body text.
                int level = paragraph == null ? 0 : GetHeadingLevel(paragraph);
                if (level == headingLevel)
                {
                    close();
                    current = new HeadingWithChildren { Heading = GetText(paragraph).Trim() };
                }
                else if (level > 0 && level < headingLevel)
                {
                    // A higher heading (a smaller level number) ends the open entry, and its own
                    // text is not collected. Deeper headings fall through and count as children.
                    close();
                }
                else if (current != null)
                {
                    // Blocks before the first matching heading are skipped.
                    children.AppendLine(GetText(block));
                }
            }
            // Closes the last heading still open at the end of the selected sections.
            close();

            if (!documentExists && !string.IsNullOrEmpty(serverFilePath))
            {
                // The unselected sections' blocks are removed from this in-memory document itself,
                // so it holds only the selected sections afterwards; indices refer to the list
                // taken before removal.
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
            // A section without any non-blank text is named by its 1-based number: an empty second
            // section gives "2".
            return GetSections().Select((blocks, i) => blocks.Select(GetText).Select(t => t.Trim()).FirstOrDefault(t => t.Length > 0)
                                                       ?? (i + 1).ToString(CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// The document's text, a line for each paragraph (a table's cells parted by tabs).
        /// </summary>
        public override string ToString()
        {
            // Body blocks of all sections are joined in order; TrimEnd drops the trailing blank
            // lines left by empty paragraphs.
            return string.Join(Environment.NewLine, Blocks(UnderlyingDocument).Select(GetText)).TrimEnd();
        }

        /// <summary>
        /// The blocks of the body by section: a section ends with its last paragraph; what follows the
        /// last one without a paragraph of its own (a bookmark's end) stays in that section.
        /// </summary>
        private List<List<Node>> GetSections()
        {
            // Starts with one open list; each section-ending paragraph closes the current list and
            // opens a new one.
            var sections = new List<List<Node>> { new List<Node>() };
            foreach (var block in Blocks(UnderlyingDocument))
            {
                sections.Last().Add(block);
                if ((block as Paragraph)?.IsEndOfSection == true)
                {
                    sections.Add(new List<Node>());
                }
            }
            // The document's last paragraph also ends a section, so the final list is usually
            // empty or holds only marks. It is folded into the previous one, and an empty list
            // simply disappears.
            if (sections.Count > 1 && !sections.Last().Any(b => b is Paragraph || b is Table))
            {
                sections[sections.Count - 2].AddRange(sections.Last());
                sections.RemoveAt(sections.Count - 1);
            }
            return sections;
        }

        /// <summary>
        /// The nodes of the document's bodies: its paragraphs, tables and what else stands between them.
        /// </summary>
        private static IEnumerable<Node> Blocks(Document document)
        {
            // Only Body nodes are searched, so headers and footers are excluded.
            return document.GetChildNodes(NodeType.Body, true).Cast<CompositeNode>().SelectMany(body => body.ChildNodes);
        }

        private static string GetText(Node block)
        {
            var table = block as Table;
            if (table != null)
            {
                // Rows are separated by line ends, cells by tabs, and a cell's paragraphs by
                // spaces. A 2×2 table gives "a⇥b", a new line, then "c⇥d". Only direct child rows,
                // cells and paragraphs are read.
                return string.Join(Environment.NewLine, table.GetChildNodes(NodeType.Row, false).Cast<CompositeNode>().Select(r => string.Join("\t",
                    r.GetChildNodes(NodeType.Cell, false).Cast<CompositeNode>().Select(c => string.Join(" ", c.GetChildNodes(NodeType.Paragraph, false).Select(GetText))))));
            }
            // Paragraph ends, line and page breaks become line ends.
            return Regex.Replace(block.Range.Text.TrimEnd('\r'), "[\r\v\f]", Environment.NewLine);
        }

        /// <summary>
        /// The paragraph, or the paragraphs within a table or other block.
        /// </summary>
        private static IEnumerable<Paragraph> Paragraphs(Node block)
        {
            var composite = block as CompositeNode;
            if (composite == null)
            {
                // Inline nodes such as runs or marks hold no paragraphs.
                return Enumerable.Empty<Paragraph>();
            }
            return block is Paragraph ? new[] { (Paragraph)block } : composite.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>();
        }

        private static T Ancestor<T>(Node node) where T : Node
        {
            // The node itself counts, so a paragraph is its own ancestor.
            for (; node != null; node = node.ParentNode)
            {
                if (node is T)
                {
                    return (T)node;
                }
            }
            return null;
        }

        private static bool IsMark(Node node)
        {
            return node.NodeType == NodeType.BookmarkStart || node.NodeType == NodeType.BookmarkEnd ||
                   node.NodeType == NodeType.CommentRangeStart || node.NodeType == NodeType.CommentRangeEnd;
        }

        private static string BookmarkName(Node mark)
        {
            // Null for comment marks and for any other node.
            return (mark as BookmarkStart)?.Name ?? (mark as BookmarkEnd)?.Name;
        }

        /// <summary>
        /// Whether the paragraph shows anything (text, a picture, a field …), not only marks.
        /// </summary>
        private static bool HasContent(Paragraph paragraph)
        {
            // An empty paragraph, or one holding only marks, returns false.
            return paragraph.ChildNodes.Any(c => !IsMark(c));
        }

        /// <summary>
        /// A builder before the mark; a mark between paragraphs gets a paragraph before it, where the
        /// builder stands.
        /// </summary>
        private DocumentBuilder BuilderAt(Node mark)
        {
            var builder = new DocumentBuilder(UnderlyingDocument);
            // When the mark sits directly in a body or cell, a new empty paragraph is inserted
            // before it; the mark itself stays outside any paragraph.
            builder.MoveTo(mark.ParentNode is Paragraph ? mark : mark.ParentNode.InsertBefore(new Paragraph(UnderlyingDocument), mark));
            return builder;
        }

        /// <summary>
        /// Ends the mark's paragraph before the mark: the mark and what follows it go on in a new
        /// paragraph of the same formatting, which is returned.
        /// </summary>
        private Paragraph SplitParagraphBefore(Node mark)
        {
            var builder = new DocumentBuilder(UnderlyingDocument);
            builder.MoveTo(mark);
            return builder.InsertParagraph();
        }

        /// <summary>
        /// Inserts the blocks before the mark, in paragraphs of their own: the mark's paragraph is
        /// split there, and its part before the mark goes where it shows nothing (its marks move to
        /// the first block).
        /// </summary>
        private void InsertBlocks(Node mark, IList<Node> blocks)
        {
            if (!(mark.ParentNode is Paragraph))
            {
                // The mark stands between blocks, so the blocks go just before it in its
                // container, without any split.
                foreach (var block in blocks)
                {
                    mark.ParentNode.InsertBefore(block, mark);
                }
                return;
            }
            var rest = SplitParagraphBefore(mark);
            var before = (Paragraph)rest.PreviousSibling;
            foreach (var block in blocks)
            {
                // The blocks land between the two halves, before the half that holds the mark.
                rest.ParentNode.InsertBefore(block, rest);
            }
            var first = blocks[0] as Paragraph;
            // When the first block is a table, the empty half stays in place.
            if (first != null && !HasContent(before))
            {
                Node at = null;
                foreach (var node in before.ChildNodes.Where(IsMark).ToList())
                {
                    // InsertAfter with a null reference inserts at the start, so the marks keep
                    // their order at the head of the first block, and a bookmark start there now
                    // covers the inserted content.
                    first.InsertAfter(node, at);
                    at = node;
                }
                before.Remove();
            }
        }

        /// <summary>
        /// Removes what stands between the two nodes (with inclusive, they too); with keepMarks the
        /// bookmark and comment marks among it stay, at the cut. Two paragraphs the cut joins become
        /// one. Returns the paragraph at the cut.
        /// </summary>
        private Paragraph RemoveBetween(Node from, Node to, bool inclusive, bool keepMarks)
        {
            var fromPath = PathTo(from);
            var toPath = PathTo(to);
            int depth = 0;
            // The count of ancestors the two paths share; both share at least the document, so
            // depth is at least 1.
            while (depth < fromPath.Count && depth < toPath.Count && fromPath[depth] == toPath[depth])
            {
                depth++;
            }
            // The deepest node containing both from and to.
            var common = fromPath[depth - 1];
            if (depth == fromPath.Count || depth == toPath.Count)
            {
                // One holds the other: the same node.
                var paragraph = Ancestor<Paragraph>(common);
                // The paragraph was found before removal, so it may be one that is removed here.
                if (inclusive)
                {
                    common.Remove();
                }
                return paragraph;
            }
            // The children of common on the from side and the to side.
            Node first = fromPath[depth], last = toPath[depth];

            var removed = new List<Node>();
            // Whole siblings strictly between the two sides.
            for (var e = first.NextSibling; e != null && e != last; e = e.NextSibling)
                removed.Add(e);
            // Climbing from the from node, everything after it at each level up to first is
            // collected. For a start mark in P1 and an end mark in P3, this is the rest of P1,
            // then P2 in full (above), then the start of P3 before the end mark.
            for (int k = fromPath.Count - 1; k > depth; k--)
                for (var e = fromPath[k].NextSibling; e != null; e = e.NextSibling)
                    removed.Add(e);
            // Climbing from the to node, everything before it at each level up to last.
            for (int k = toPath.Count - 1; k > depth; k--)
                for (var e = toPath[k].PreviousSibling; e != null; e = e.PreviousSibling)
                    removed.Add(e);
            // The other mark of a bookmark whose start or end is removed goes with it.
            var removedNames = new[] { from, to }.Where(e => inclusive && BookmarkName(e) != null).Select(BookmarkName).ToList();
            // Marks are gathered from the removed nodes and from inside any removed paragraph or
            // table.
            var kept = !keepMarks ? new List<Node>() : removed
                .SelectMany(e => IsMark(e) ? new[] { e } : e is CompositeNode ? ((CompositeNode)e).GetChildNodes(NodeType.Any, true).Where(IsMark) : Enumerable.Empty<Node>())
                .Where(e => BookmarkName(e) == null || !removedNames.Contains(BookmarkName(e))).ToList();
            removed.ForEach(e => e.Remove());
            // Kept marks still hang in detached containers and are unhooked so they can be
            // re-attached at the cut.
            kept.Where(e => e.ParentNode != null).ToList().ForEach(e => e.Remove());
            if (inclusive)
            {
                from.Remove();
                to.Remove();
            }

            Paragraph cut;
            // With both nodes in one paragraph, the kept marks go to its end.
            if (common is Paragraph)
            {
                cut = (Paragraph)common;
                kept.ForEach(e => cut.AppendChild(e));
                return cut;
            }
            // A side counts only while it is still attached; it was removed when from or to was
            // that side itself and inclusive was set.
            var firstParagraph = first.ParentNode != null ? first as Paragraph : null;
            var lastParagraph = last.ParentNode != null ? last as Paragraph : null;
            cut = firstParagraph ?? lastParagraph;
            if (cut == null)
            {
                // Neither side leaves a paragraph (both were removed or are tables), so an empty
                // one is made at the cut to be returned.
                cut = new Paragraph(UnderlyingDocument);
                if (first.ParentNode != null)
                    first.ParentNode.InsertAfter(cut, first);
                else if (last.ParentNode != null)
                    last.ParentNode.InsertBefore(cut, last);
                else
                    ((CompositeNode)common).AppendChild(cut);
            }
            if (cut == firstParagraph)
            {
                // The from side gets the kept marks, then the to side's remaining content, joining
                // "ab" and "cd" into one paragraph "abcd".
                kept.ForEach(e => cut.AppendChild(e));
                if (lastParagraph != null)
                {
                    foreach (var node in lastParagraph.ChildNodes.ToList())
                    {
                        cut.AppendChild(node);
                    }
                    lastParagraph.Remove();
                }
            }
            else
            {
                // The to-side paragraph receives the kept marks at its start, in order.
                Node at = null;
                foreach (var node in kept)
                {
                    cut.InsertAfter(node, at);
                    at = node;
                }
            }
            return cut;
        }

        /// <summary>
        /// The node's ancestors from the document down, and the node.
        /// </summary>
        private static List<Node> PathTo(Node node)
        {
            var path = new List<Node>();
            for (; node != null; node = node.ParentNode)
            {
                // Inserting at index 0 puts the document first and the node last.
                path.Insert(0, node);
            }
            return path;
        }

        /// <summary>
        /// Copies of the body blocks of the other document, ready to stand in this one (the importer
        /// brings their pictures, links and styles and drops lists this document does not define and
        /// section breaks); withoutBreaks drops page breaks too.
        /// </summary>
        private List<Node> ImportBlocks(ITextDocument document, bool withoutBreaks)
        {
            // Styles with the same name take this document's definition.
            var importer = new NodeImporter(document.UnderlyingDocument, UnderlyingDocument, ImportFormatMode.UseDestinationStyles);
            // Deep copies, so the other document is left unchanged.
            var blocks = Blocks(document.UnderlyingDocument).Select(b => importer.ImportNode(b, true)).ToList();
            if (withoutBreaks)
            {
                foreach (var paragraph in blocks.SelectMany(Paragraphs))
                {
                    // A page break before the paragraph is cleared as well.
                    paragraph.ParagraphFormat.PageBreakBefore = false;
                    foreach (Run run in paragraph.GetChildNodes(NodeType.Run, true))
                    {
                        // '\f' is a page break.
                        if (run.Text.IndexOf('\f') >= 0)
                            run.Text = run.Text.Replace("\f", string.Empty);
                    }
                }
            }
            return blocks;
        }

        /// <summary>
        /// The heading level of the paragraph (1 to 9; 0 for none): that of its style ("heading n"),
        /// else its outline level.
        /// </summary>
        private static int GetHeadingLevel(Paragraph paragraph)
        {
            var format = paragraph.ParagraphFormat;
            // Relies on Heading1 to Heading9 having consecutive values: Heading4 gives 4.
            if (format.StyleIdentifier >= StyleIdentifier.Heading1 && format.StyleIdentifier <= StyleIdentifier.Heading9)
            {
                return format.StyleIdentifier - StyleIdentifier.Heading1 + 1;
            }
            // Outline levels Level1 to Level9 are consecutive too: Level3 gives 3, and BodyText
            // gives 0.
            return format.OutlineLevel == OutlineLevel.BodyText ? 0 : format.OutlineLevel - OutlineLevel.Level1 + 1;
        }

        private static void ShiftHeadings(IEnumerable<Paragraph> paragraphs, int shift)
        {
            // A zero shift returns early, so paragraphs that have only an outline level are not
            // given a heading style.
            if (shift == 0)
            {
                return;
            }
            foreach (var paragraph in paragraphs)
            {
                int level = GetHeadingLevel(paragraph);
                if (level > 0)
                {
                    // The new level is clamped to 1..9: level 8 shifted by 3 gives Heading9, and
                    // level 2 shifted by −5 gives Heading1. An outline-level paragraph gets a
                    // heading style here.
                    paragraph.ParagraphFormat.StyleIdentifier = StyleIdentifier.Heading1 + (Math.Max(1, Math.Min(9, level + shift)) - 1);
                }
            }
        }
    }
}
