// Stand-in for Aspose.Words' DocumentBuilder (Aspose.Words is a paid library that is not to be used): writes text,
// paragraphs, bookmarks, tables, hyperlinks and images at a cursor, with the members the project calls. The
// content is WordprocessingML made with DocumentFormat.OpenXml.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Only three underline kinds exist in this stub; Aspose.Words' Underline enum has many more,
    /// such as dotted, dashed and wavy.
    /// </summary>
    public enum Underline
    {
        None,
        Single,
        Double
    }

    /// <summary>The built-in styles the project names, numbered as Aspose.Words numbers them.</summary>
    public enum StyleIdentifier
    {
        Normal = 0,
        Heading1 = 1,
        Heading2 = 2,
        Heading3 = 3,
        Heading4 = 4,
        Heading5 = 5,
        Heading6 = 6,
        Heading7 = 7,
        Heading8 = 8,
        Heading9 = 9,
        User = 4094
    }

    public enum OutlineLevel
    {
        Level1 = 0,
        Level2 = 1,
        Level3 = 2,
        Level4 = 3,
        Level5 = 4,
        Level6 = 5,
        Level7 = 6,
        Level8 = 7,
        Level9 = 8,
        BodyText = 9
    }

    /// <summary>Character formatting: a builder's, for the text it writes next, or a run's, written into the run on each
    /// change.</summary>
    public class Font
    {
        private W.Run run;
        private double size;
        private string name;
        private System.Drawing.Color color;
        private bool bold, italic;
        private Underline underline;

        public double Size
        {
            get { return size; }
            set { size = value; Write(p => p.FontSize = size > 0 ? new W.FontSize { Val = ((int)Math.Round(size * 2)).ToString(CultureInfo.InvariantCulture) } : null); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; Write(p => p.RunFonts = string.IsNullOrEmpty(name) ? null : new W.RunFonts { Ascii = name, HighAnsi = name, ComplexScript = name }); }
        }

        public System.Drawing.Color Color
        {
            get { return color; }
            set { color = value; Write(p => p.Color = color.IsEmpty ? null : new W.Color { Val = string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B) }); }
        }

        public bool Bold
        {
            get { return bold; }
            set { bold = value; Write(p => p.Bold = bold ? new W.Bold() : null); }
        }

        public bool Italic
        {
            get { return italic; }
            set { italic = value; Write(p => p.Italic = italic ? new W.Italic() : null); }
        }

        public Underline Underline
        {
            get { return underline; }
            set { underline = value; Write(p => p.Underline = underline == Underline.None ? null : new W.Underline { Val = underline == Underline.Double ? W.UnderlineValues.Double : W.UnderlineValues.Single }); }
        }

        /// <summary>The formatting of the run, bound to it.</summary>
        internal static Font Of(W.Run run)
        {
            var font = From(run.RunProperties, new Font());
            font.run = run;
            return font;
        }

        private void Write(Action<W.RunProperties> change)
        {
            if (run != null)
                change(run.RunProperties ?? run.PrependChild(new W.RunProperties()));
        }

        internal Font Copy()
        {
            var copy = (Font)MemberwiseClone();
            copy.run = null;
            return copy;
        }

        /// <summary>The run properties for this formatting; unset values are left out.</summary>
        internal W.RunProperties ToRunProperties()
        {
            var font = Of(new W.Run(new W.RunProperties()));
            font.Name = Name;
            font.Bold = Bold;
            font.Italic = Italic;
            font.Color = Color;
            font.Size = Size;
            font.Underline = Underline;
            var properties = font.run.RunProperties;
            properties.Remove();
            return properties;
        }

        /// <summary>Formatting read from run properties, on top of <paramref name="inherited"/>.</summary>
        internal static Font From(OpenXmlElement runProperties, Font inherited)
        {
            var font = inherited.Copy();
            if (runProperties == null)
                return font;
            var fonts = runProperties.GetFirstChild<W.RunFonts>();
            if (fonts?.Ascii?.Value != null)
                font.Name = fonts.Ascii.Value;
            var size = runProperties.GetFirstChild<W.FontSize>();
            if (size?.Val?.Value != null)
                font.Size = double.Parse(size.Val.Value, CultureInfo.InvariantCulture) / 2;
            var color = runProperties.GetFirstChild<W.Color>();
            int rgb;
            if (color?.Val?.Value != null && int.TryParse(color.Val.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
                font.Color = System.Drawing.Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
            var bold = runProperties.GetFirstChild<W.Bold>();
            if (bold != null)
                font.Bold = bold.Val == null || bold.Val.Value;
            var italic = runProperties.GetFirstChild<W.Italic>();
            if (italic != null)
                font.Italic = italic.Val == null || italic.Val.Value;
            var underline = runProperties.GetFirstChild<W.Underline>();
            if (underline?.Val != null)
                font.Underline = underline.Val.Value == W.UnderlineValues.None ? Underline.None
                    : underline.Val.Value == W.UnderlineValues.Double ? Underline.Double : Underline.Single;
            return font;
        }
    }

    /// <summary>A paragraph style and its character formatting.</summary>
    public class Style
    {
        internal Style(string name, Font font)
        {
            Name = name;
            Font = font;
        }

        public string Name { get; private set; }

        public Font Font { get; private set; }
    }

    /// <summary>The formatting of a paragraph, or of the paragraph at a builder's cursor.</summary>
    public class ParagraphFormat
    {
        private readonly Document document;
        private readonly Func<W.Paragraph> paragraph;

        internal ParagraphFormat(Document document, Func<W.Paragraph> paragraph)
        {
            this.document = document;
            this.paragraph = paragraph;
        }

        private W.ParagraphProperties Properties
        {
            get { var element = paragraph(); return element.ParagraphProperties ?? element.PrependChild(new W.ParagraphProperties()); }
        }

        /// <summary>The paragraph's built-in style: a heading where its style is named "heading 1" to "heading 9", Normal
        /// where it has none or the one of that name, else User. A heading set is added to the styles where they lack it.</summary>
        public StyleIdentifier StyleIdentifier
        {
            get
            {
                var styleId = paragraph().ParagraphProperties?.ParagraphStyleId?.Val?.Value;
                if (styleId == null)
                    return StyleIdentifier.Normal;
                var style = document.Package.MainDocumentPart.StyleDefinitionsPart?.Styles?.Elements<W.Style>().FirstOrDefault(s => s.StyleId?.Value == styleId);
                var name = style?.StyleName?.Val?.Value ?? styleId;
                var match = Regex.Match(name, @"^heading\s*([1-9])$", RegexOptions.IgnoreCase);
                if (match.Success)
                    return StyleIdentifier.Heading1 + int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) - 1;
                return string.Equals(name, "Normal", StringComparison.OrdinalIgnoreCase) ? StyleIdentifier.Normal : StyleIdentifier.User;
            }
            set
            {
                if (value == StyleIdentifier.Normal)
                {
                    Properties.ParagraphStyleId = null;
                    return;
                }
                // Only Normal and the nine headings can be set in this stub, and any other value
                // throws; Aspose.Words also accepts its other built-in style identifiers here.
                if (value < StyleIdentifier.Heading1 || value > StyleIdentifier.Heading9)
                    throw new ArgumentException("Only Normal and the headings are set here.", "value");
                int level = value - StyleIdentifier.Heading1 + 1;
                var styles = document.Styles();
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
                Properties.ParagraphStyleId = new W.ParagraphStyleId { Val = style.StyleId.Value };
            }
        }

        /// <summary>The outline level the paragraph's own formatting gives it (BodyText where it gives none).</summary>
        public OutlineLevel OutlineLevel
        {
            // This stub reads only the outline level stored in the paragraph's own properties and
            // has no setter. Aspose.Words gives the effective level, so a paragraph styled as a
            // built-in heading reports that heading's level, and the property can be set there. In
            // this stub, such a paragraph reads as BodyText unless it carries its own outline
            // level.
            get
            {
                var level = paragraph().ParagraphProperties?.OutlineLevel?.Val?.Value;
                return level != null && level < 9 ? (OutlineLevel)level.Value : OutlineLevel.BodyText;
            }
        }

        /// <summary>The left indent, in points.</summary>
        public double LeftIndent
        {
            get { return Points(paragraph().ParagraphProperties?.Indentation?.Left?.Value); }
            set { var properties = Properties; (properties.Indentation ?? (properties.Indentation = new W.Indentation())).Left = Twips(value); }
        }

        /// <summary>The space after the paragraph, in points.</summary>
        public double SpaceAfter
        {
            get { return Points(paragraph().ParagraphProperties?.SpacingBetweenLines?.After?.Value); }
            set { var properties = Properties; (properties.SpacingBetweenLines ?? (properties.SpacingBetweenLines = new W.SpacingBetweenLines())).After = Twips(value); }
        }

        public bool PageBreakBefore
        {
            get { var pageBreak = paragraph().ParagraphProperties?.PageBreakBefore; return pageBreak != null && (pageBreak.Val == null || pageBreak.Val.Value); }
            set
            {
                if (value || paragraph().ParagraphProperties != null)
                    Properties.PageBreakBefore = value ? new W.PageBreakBefore() : null;
            }
        }

        private static double Points(string twips)
        {
            return twips == null ? 0 : double.Parse(twips, CultureInfo.InvariantCulture) / 20;
        }

        private static string Twips(double points)
        {
            return ((int)Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The style of the current paragraph (or the default paragraph style), its font taken from the styles
        /// part over the document defaults; what neither sets keeps WordprocessingML's own default (10 pt).</summary>
        public Style Style
        {
            get
            {
                var styles = document.Package.MainDocumentPart.StyleDefinitionsPart?.Styles;
                var font = new Font { Size = 10 };
                font = Font.From(styles?.DocDefaults?.RunPropertiesDefault?.RunPropertiesBaseStyle, font);
                var styleId = paragraph().ParagraphProperties?.ParagraphStyleId?.Val?.Value;
                var style = styles?.Elements<W.Style>().FirstOrDefault(s => styleId != null
                    ? s.StyleId?.Value == styleId
                    : s.Type?.Value == W.StyleValues.Paragraph && s.Default?.Value == true);
                if (style == null)
                    return new Style(styleId ?? "Normal", font);
                // The Font returned here comes from Font.From, which copies it and leaves it bound
                // to no run. Setting its properties therefore changes nothing in the document. In
                // Aspose.Words, changing a style's font changes the style itself.
                return new Style(style.StyleName?.Val?.Value ?? style.StyleId?.Value, Font.From(style.StyleRunProperties, font));
            }
        }
    }

    /// <summary>The background of a cell.</summary>
    public class Shading
    {
        private readonly Action write;
        private System.Drawing.Color backgroundPatternColor;

        internal Shading(Action write)
        {
            this.write = write;
        }

        public System.Drawing.Color BackgroundPatternColor
        {
            get { return backgroundPatternColor; }
            set { backgroundPatternColor = value; write(); }
        }
    }

    /// <summary>The formatting of one cell, or the builder's: that of its current cell (while a row is open), which also
    /// holds for the cells inserted after it.</summary>
    public class CellFormat
    {
        private readonly DocumentBuilder builder;
        private readonly Cell cell;
        private PreferredWidth preferredWidth;
        private CellMerge verticalMerge;
        private double leftPadding;

        internal CellFormat(DocumentBuilder builder)
        {
            this.builder = builder;
            Shading = new Shading(() => WriteShading(Target));
        }

        internal CellFormat(Cell cell)
        {
            this.cell = cell;
            Shading = new Shading(() => WriteShading(Target));
        }

        private Cell Target { get { return builder != null ? (builder.RowOpen ? builder.CurrentCell : null) : cell; } }

        public Shading Shading { get; private set; }

        public PreferredWidth PreferredWidth
        {
            get { return preferredWidth; }
            set { preferredWidth = value; WriteWidth(Target); }
        }

        public CellMerge VerticalMerge
        {
            get { return verticalMerge; }
            set { verticalMerge = value; WriteMerge(Target); }
        }

        /// <summary>The space between the cell's left border and its text, in points.</summary>
        public double LeftPadding
        {
            get { return leftPadding; }
            set { leftPadding = value; WritePadding(Target); }
        }

        /// <summary>Gives a new cell the builder's formatting.</summary>
        internal void Apply(Cell newCell)
        {
            WriteWidth(newCell);
            WriteMerge(newCell);
            if (leftPadding != 0)
                WritePadding(newCell);
            if (!Shading.BackgroundPatternColor.IsEmpty)
                WriteShading(newCell);
        }

        private void WriteShading(Cell target)
        {
            var color = Shading.BackgroundPatternColor;
            if (target != null)
                target.Properties.Shading = color.IsEmpty
                    ? null
                    : new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B) };
        }

        private void WriteWidth(Cell target)
        {
            if (target != null)
                target.Properties.TableCellWidth = preferredWidth == null
                    ? null
                    : new W.TableCellWidth { Type = W.TableWidthUnitValues.Pct, Width = preferredWidth.Fiftieths };
        }

        private void WriteMerge(Cell target)
        {
            if (target != null)
                target.Properties.VerticalMerge = verticalMerge == CellMerge.None
                    ? null
                    : new W.VerticalMerge { Val = verticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
        }

        private void WritePadding(Cell target)
        {
            if (target != null)
                target.Properties.TableCellMargin = new W.TableCellMargin(new W.LeftMargin
                {
                    Type = W.TableWidthUnitValues.Dxa,
                    Width = ((int)Math.Round(leftPadding * 20)).ToString(CultureInfo.InvariantCulture)
                });
        }
    }

    /// <summary>Writes into a document at a cursor: the end of a paragraph, or the place before a node within it.</summary>
    public class DocumentBuilder
    {
        private W.Paragraph paragraph;
        private OpenXmlElement before;
        private W.Table table;
        private W.TableRow row;
        private int bookmarkId;

        public DocumentBuilder(Document doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            Document = doc;
            Font = new Font();
            CellFormat = new CellFormat(this);
            ParagraphFormat = new ParagraphFormat(doc, () => paragraph);
            var ids = doc.Element.Descendants<W.BookmarkStart>().Select(b => b.Id?.Value).Where(id => id != null).ToList();
            bookmarkId = ids.Select(id => { int n; return int.TryParse(id, out n) ? n : 0; }).DefaultIfEmpty(0).Max();
            // Here the cursor starts at the end of the document's last paragraph. Aspose.Words'
            // constructor places the cursor at the beginning of the document instead, so code that
            // writes before moving lands at the opposite end.
            MoveToDocumentEnd();
        }

        public Document Document { get; private set; }
        public Font Font { get; private set; }
        public CellFormat CellFormat { get; private set; }
        public ParagraphFormat ParagraphFormat { get; private set; }

        internal bool RowOpen { get { return row != null; } }

        internal Cell CurrentCell
        {
            get
            {
                var cell = paragraph.Parent as W.TableCell;
                return cell == null ? null : (Cell)Document.Wrap(cell);
            }
        }

        public Paragraph CurrentParagraph
        {
            get { return (Paragraph)Document.Wrap(paragraph); }
        }

        /// <summary>Moves to the end of the document's last paragraph (adding one if the body ends otherwise).</summary>
        public void MoveToDocumentEnd()
        {
            var body = Document.Body;
            var last = body.LastChild as Paragraph;
            if (last == null)
            {
                last = new Paragraph(Document);
                body.AppendChild(last);
            }
            paragraph = (W.Paragraph)last.Element;
            before = null;
        }

        /// <summary>Moves to the end of a paragraph, or before a node that stands within one.</summary>
        public void MoveTo(Node node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            var target = node.Element as W.Paragraph;
            if (target != null)
            {
                paragraph = target;
                before = null;
                return;
            }
            var element = node.Element;
            while (element.Parent != null && !(element.Parent is W.Paragraph))
                element = element.Parent;
            if (!(element.Parent is W.Paragraph))
                throw new ArgumentException("The builder can only move into a paragraph or to a node within one.");
            paragraph = (W.Paragraph)element.Parent;
            before = element;
        }

        private void Insert(OpenXmlElement element)
        {
            if (before != null)
                before.InsertBeforeSelf(element);
            else
                paragraph.AppendChild(element);
        }

        public void Write(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var run = new W.Run(Font.ToRunProperties());
            var lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    run.Append(new W.Break());
                run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            Insert(run);
        }

        public void Writeln(string text)
        {
            Write(text);
            InsertParagraph();
        }

        /// <summary>Ends the paragraph at the cursor; what followed the cursor goes on in a new paragraph, where the cursor
        /// now stands. Returns that new paragraph.</summary>
        public Paragraph InsertParagraph()
        {
            var next = new W.Paragraph();
            if (paragraph.ParagraphProperties != null)
            {
                // The section break stays with the paragraph that held it.
                next.Append(paragraph.ParagraphProperties.CloneNode(true));
                next.ParagraphProperties.SectionProperties = null;
            }
            for (var element = before; element != null;)
            {
                var following = element.NextSibling();
                element.Remove();
                next.Append(element);
                element = following;
            }
            paragraph.InsertAfterSelf(next);
            paragraph = next;
            before = next.ChildElements.FirstOrDefault(Document.IsNodeElement);
            return CurrentParagraph;
        }

        /// <summary>Inserts a node that stands within a paragraph (a run) at the cursor.</summary>
        public void InsertNode(Node node)
        {
            node.Remove();
            Insert(node.Element);
        }

        public BookmarkStart StartBookmark(string bookmarkName)
        {
            var start = new W.BookmarkStart { Name = bookmarkName, Id = (++bookmarkId).ToString(CultureInfo.InvariantCulture) };
            Insert(start);
            return (BookmarkStart)Document.Wrap(start);
        }

        /// <summary>Ends the bookmark of that name most recently started.</summary>
        public BookmarkEnd EndBookmark(string bookmarkName)
        {
            var start = Document.Element.Descendants<W.BookmarkStart>().LastOrDefault(b => b.Name?.Value == bookmarkName);
            if (start == null)
                throw new InvalidOperationException("No bookmark named " + bookmarkName + " has been started.");
            var end = new W.BookmarkEnd { Id = start.Id?.Value };
            Insert(end);
            return (BookmarkEnd)Document.Wrap(end);
        }

        /// <summary>Starts a table at the cursor: the paragraph is split there and the table stands between its parts.</summary>
        public Table StartTable()
        {
            table = new W.Table(new W.TableProperties(new W.TableBorders(
                new W.TopBorder { Val = W.BorderValues.Single, Size = 4 }, new W.LeftBorder { Val = W.BorderValues.Single, Size = 4 },
                new W.BottomBorder { Val = W.BorderValues.Single, Size = 4 }, new W.RightBorder { Val = W.BorderValues.Single, Size = 4 },
                new W.InsideHorizontalBorder { Val = W.BorderValues.Single, Size = 4 }, new W.InsideVerticalBorder { Val = W.BorderValues.Single, Size = 4 })));
            row = null;
            bool atStart = before == null
                ? !paragraph.ChildElements.Any(Document.IsNodeElement)
                : !before.ElementsBefore().Any(Document.IsNodeElement);
            if (atStart)
                paragraph.InsertBeforeSelf(table);
            else
            {
                var rest = paragraph;
                InsertParagraph();
                rest.InsertAfterSelf(table);
            }
            return (Table)Document.Wrap(table);
        }

        /// <summary>Adds a cell to the current row (starting a row if needed) and moves into it.</summary>
        public Cell InsertCell()
        {
            if (table == null)
                throw new InvalidOperationException("StartTable must be called before InsertCell.");
            if (row == null)
            {
                row = new W.TableRow();
                table.AppendChild(row);
            }
            var cellParagraph = new W.Paragraph();
            var cell = new W.TableCell(new W.TableCellProperties(), cellParagraph);
            row.AppendChild(cell);
            var node = (Cell)Document.Wrap(cell);
            CellFormat.Apply(node);
            paragraph = cellParagraph;
            before = null;
            return node;
        }

        public Row EndRow()
        {
            if (row == null)
                throw new InvalidOperationException("There is no row to end.");
            var ended = (Row)Document.Wrap(row);
            row = null;
            return ended;
        }

        /// <summary>Ends the table (writing its column grid) and moves to the paragraph after it.</summary>
        public Table EndTable()
        {
            if (table == null)
                throw new InvalidOperationException("There is no table to end.");
            var ended = table;
            int columns = ended.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().Count()).DefaultIfEmpty(0).Max();
            var grid = new W.TableGrid();
            for (int i = 0; i < columns; i++)
                grid.Append(new W.GridColumn());
            ended.GetFirstChild<W.TableProperties>().InsertAfterSelf(grid);
            var after = ended.NextSibling() as W.Paragraph;
            if (after == null)
            {
                after = new W.Paragraph();
                ended.InsertAfterSelf(after);
            }
            paragraph = after;
            before = after.ChildElements.FirstOrDefault(Document.IsNodeElement);
            table = null;
            row = null;
            return (Table)Document.Wrap(ended);
        }

        /// <summary>Writes a link: to a web address, or with <paramref name="isBookmark"/> to a bookmark of the document.</summary>
        public void InsertHyperlink(string displayText, string urlOrBookmark, bool isBookmark)
        {
            // This stub writes a w:hyperlink element and returns nothing. Aspose.Words inserts a
            // HYPERLINK field instead and returns that field.
            var hyperlink = new W.Hyperlink(new W.Run(Font.ToRunProperties(), new W.Text(displayText ?? urlOrBookmark) { Space = SpaceProcessingModeValues.Preserve }));
            if (isBookmark)
                hyperlink.Anchor = urlOrBookmark;
            else
                hyperlink.Id = Document.Package.MainDocumentPart.AddHyperlinkRelationship(new Uri(urlOrBookmark, UriKind.RelativeOrAbsolute), true).Id;
            Insert(hyperlink);
        }

        /// <summary>Inserts an image at its own size (its pixels at 96 per inch).</summary>
        public void InsertImage(byte[] imageBytes)
        {
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(imageBytes)))
                InsertImage(imageBytes, image.Width * 72.0 / 96.0, image.Height * 72.0 / 96.0);
        }

        /// <summary>Inserts an image, <paramref name="width"/> by <paramref name="height"/> points.</summary>
        public void InsertImage(byte[] imageBytes, double width, double height)
        {
            if (imageBytes == null)
                throw new ArgumentNullException("imageBytes");
            var main = Document.Package.MainDocumentPart;
            var part = main.AddImagePart(ImageType(imageBytes));
            using (var data = new MemoryStream(imageBytes))
                part.FeedData(data);
            var relationshipId = main.GetIdOfPart(part);
            long cx = (long)(width * 12700), cy = (long)(height * 12700);
            uint id = (uint)(main.Document.Descendants<DW.DocProperties>().Count() + 1);
            var name = "Picture " + id;
            var inline = new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.DocProperties { Id = id, Name = name },
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = name }, new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
            Insert(new W.Run(new W.Drawing(inline)));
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
