/*
 * Turns report data into a flat list of Line objects, already converted to display text, and draws
 * that list as a Word table or as a grid on landscape PDF pages. ExportHierarchical and Export
 * collect the visible columns, add a bold header Line and then one Line per row through Texts and
 * Text. Write then sets one width per grid column and chooses WriteDocx or WritePdf by the
 * extension. Both renderers visit every grid column for every Line and place a Line's cells from
 * its Offset on, leaving the other positions empty, so all rows span the same columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Color = System.Drawing.Color;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>
    /// Writes a report (columns and rows of values) as a table of a Word document (".docx") or of a
    /// PDF document (".pdf"): a heading row, then the rows, child rows indented below their parent,
    /// detail rows under their master row, one column further right.
    /// </summary>
    public class WordReportGenerator
    {
        /// <summary>
        /// Width in pixels for grid columns whose report column sets no ColumnWidth; Write also
        /// uses it for grid columns beyond the end of the column list.
        /// </summary>
        private readonly int _minimumColumnWidth;
        /// <summary>
        /// When true, Write widens each grid column to its longest cell, estimated at 7 pixels per
        /// character plus 10.
        /// </summary>
        private readonly bool _calculateColumnWidthFromContent;
        /// <summary>
        /// Text colour of header Lines only; body Lines use _fontColor. Null leaves the colour
        /// unset in Word and gives black in PDF.
        /// </summary>
        private readonly Color? _headerFontColor;
        /// <summary>
        /// Fill of header Lines; when null, header cells get no fill.
        /// </summary>
        private readonly Color? _headerRowColor;
        /// <summary>
        /// When set, every cell gets a border in this colour; when null, no borders are drawn.
        /// </summary>
        private readonly Color? _borderColor;
        private readonly Color? _fontColor;

        /// <param name="minimumColumnWidth">Width of a column in pixels where the column names none.</param>
        /// <param name="calculateColumnWidthFromContent">Widen columns to their longest value.</param>
        public WordReportGenerator(int minimumColumnWidth, bool calculateColumnWidthFromContent, Color? headerFontColor, Color? headerRowColor, Color? borderColor, Color? fontColor)
        {
            _minimumColumnWidth = minimumColumnWidth;
            _calculateColumnWidthFromContent = calculateColumnWidthFromContent;
            _headerFontColor = headerFontColor;
            _headerRowColor = headerRowColor;
            _borderColor = borderColor;
            _fontColor = fontColor;
        }

        /// <summary>
        /// Flattens the row tree depth-first: each row is followed by all its descendants before
        /// its next sibling, and its depth becomes the Line's Indent. Hidden columns are dropped
        /// first, so they appear in neither the header nor the rows.
        /// </summary>
        public void ExportHierarchical(Dictionary<string, ReportColumnInfo> columns, List<HierarchicalReportRowData> rows, Stream stream, string fontFamily, double fontSize, string extension = ".docx")
        {
            List<ReportColumnInfo> visible = columns.Values.Where(c => !c.IsHidden).ToList();
            var lines = new List<Line> { Header(visible, 0) };
            // Recursion ends at rows whose ChildRows is null or empty; depth grows by one per
            // level, so a grandchild gets Indent 2.
            void Add(IEnumerable<HierarchicalReportRowData> level, int depth)
            {
                foreach (HierarchicalReportRowData row in level ?? Enumerable.Empty<HierarchicalReportRowData>())
                {
                    lines.Add(new Line { Cells = Texts(visible, row.Data), Indent = depth, Bold = row.RowWeight == ReportRowWeight.Bold, Background = row.BackgroundColor });
                    Add(row.ChildRows, depth + 1);
                }
            }
            Add(rows, 0);
            Write(lines, visible, stream, fontFamily, fontSize, extension);
        }

        /// <summary>
        /// Each master row is followed by a detail header and its detail rows, all shifted one grid
        /// column right through Offset 1, but only when it has detail data and there are visible
        /// detail columns.
        /// </summary>
        public void Export(Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows, Stream stream, string fontFamily, double fontSize, string extension = ".docx")
        {
            // A null detail column set counts as empty, which suppresses all detail output.
            List<ReportColumnInfo> master = masterColumns.Values.Where(c => !c.IsHidden).ToList(), detail = (detailColumns ?? new Dictionary<string, ReportColumnInfo>()).Values.Where(c => !c.IsHidden).ToList();
            var lines = new List<Line> { Header(master, 0) };
            foreach (ReportRowData row in rows ?? new List<ReportRowData>())
            {
                lines.Add(new Line { Cells = Texts(master, row.Data) });
                // A master row without detail data gets no detail header either, so detail headers
                // appear only above real detail rows.
                if (row.DetailData == null || row.DetailData.Count == 0 || detail.Count == 0)
                    continue;
                lines.Add(Header(detail, 1));
                lines.AddRange(row.DetailData.Select(d => new Line { Cells = Texts(detail, d), Offset = 1 }));
            }
            // Preset widths are read by position from one column list: the master list when it
            // reaches at least as far right as the shifted detail columns (master count at least
            // detail count + 1), otherwise the detail list. Example: 3 master and 3 detail columns
            // give 3 < 4, so the detail widths are used.
            Write(lines, master.Count >= detail.Count + 1 ? master : detail, stream, fontFamily, fontSize, extension);
        }

        private class Line
        {
            public List<string> Cells;
            /// <summary>
            /// Number of empty grid columns before the first cell; 1 for detail rows and detail
            /// headers.
            /// </summary>
            public int Offset;
            /// <summary>
            /// Tree depth of a hierarchical row; only the Line's first own cell is indented by it.
            /// </summary>
            public int Indent;
            public bool IsHeader;
            public bool Bold;
            /// <summary>
            /// RGB colour in the low 24 bits (0xRRGGBB); both renderers ignore the higher bits.
            /// </summary>
            public long? Background;
        }

        private static Line Header(List<ReportColumnInfo> columns, int offset)
        {
            // Header text is the column's DisplayName, or its Key when DisplayName is null.
            return new Line { Cells = columns.Select(c => c.DisplayName ?? c.Key).ToList(), Offset = offset, IsHeader = true, Bold = true };
        }

        private static List<string> Texts(List<ReportColumnInfo> columns, IDictionary<string, object> data)
        {
            // A null data dictionary, a missing key or a null value all fall back to the column's
            // DefaultValue, which is then formatted like any other value.
            return columns.Select(c => Text(data != null && data.TryGetValue(c.Key, out object value) && value != null ? value : c.DefaultValue, c)).ToList();
        }

        /// <summary>The text of a value as the column's format shows it; an enumeration value as its label.</summary>
        private static string Text(object value, ReportColumnInfo column)
        {
            // EnumText is asked first; only a null answer sends the value through the type-based
            // formatting.
            return column.EnumText(value) ?? FormattedText(value, column);
        }

        private static string FormattedText(object value, ReportColumnInfo column)
        {
            // Cases are tested top to bottom, so the DECIMAL_2_CELL number case must stay above
            // the general IFormattable case.
            switch (value)
            {
                case null:
                // Binary data has no text form in the table and gives an empty cell.
                case byte[] _:
                    return string.Empty;
                case ReportStateData state:
                    return state.StateText ?? string.Empty;
                case string text:
                    // RTF text is reduced to plain text; other strings pass through unchanged.
                    return RtfConverter.IsRTF(text) ? RtfConverter.ConvertToText(text) : text;
                case DateTime date:
                    // Date columns use the short date pattern "d", Time columns the short time
                    // pattern "t", all others "g" (short date and short time), each in the current
                    // culture.
                    return date.ToString(column.CellStyleFormat == ReportCellStyleFormat.Date ? "d" : column.CellStyleFormat == ReportCellStyleFormat.Time ? "t" : "g", CultureInfo.CurrentCulture);
                case TimeSpan time:
                    // Hours are total hours, not wrapped at 24, and minutes are padded to two
                    // digits, so 1 day 2 h 5 min gives "26:05"; seconds are dropped.
                    return ((int)time.TotalHours).ToString(CultureInfo.CurrentCulture) + ":" + time.Minutes.ToString("00", CultureInfo.CurrentCulture);
                case IFormattable number when column.CellStyleFormat == ReportCellStyleFormat.DECIMAL_2_CELL:
                    // N2 adds group separators and two decimals in the current culture, so 1234.5
                    // gives "1,234.50" under en-US.
                    return number.ToString("N2", CultureInfo.CurrentCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Sets one width per grid column in pixels, converts the font size, then hands off to a
        /// renderer. Any extension other than ".pdf" (compared without case) produces a docx.
        /// </summary>
        private void Write(List<Line> lines, List<ReportColumnInfo> columns, Stream stream, string fontFamily, double fontSize, string extension)
        {
            // The grid is as wide as the Line reaching furthest right: 3 master columns and detail
            // Lines at Offset 1 with 4 cells give 5 grid columns.
            int columnCount = lines.Max(l => l.Offset + l.Cells.Count);
            var widths = new double[columnCount];
            for (int i = 0; i < columnCount; i++)
                widths[i] = i < columns.Count && columns[i].ColumnWidth.HasValue ? columns[i].ColumnWidth.Value : _minimumColumnWidth;
            if (_calculateColumnWidthFromContent)
                foreach (Line line in lines)
                    for (int i = 0; i < line.Cells.Count; i++)
                        widths[line.Offset + i] = Math.Max(widths[line.Offset + i], line.Cells[i].Length * 7d + 10);

            // Defaults: Arial, and 10 points when fontSize is zero or negative.
            fontFamily = string.IsNullOrEmpty(fontFamily) ? "Arial" : fontFamily;
            // fontSize is in pixels; × 0.75 gives points at 96 pixels per inch, so 16 px becomes
            // 12 pt.
            double points = fontSize > 0 ? fontSize * 0.75 : 10;
            if (string.Equals(extension, ".pdf", StringComparison.OrdinalIgnoreCase))
                WritePdf(lines, widths, stream, fontFamily, points);
            else
                WriteDocx(lines, widths, stream, fontFamily, points);
        }

        /// <summary>
        /// Builds the document in a memory buffer and copies it to the caller's stream only after
        /// the package is closed, so the stream receives the whole file.
        /// </summary>
        private void WriteDocx(List<Line> lines, double[] widths, Stream stream, string fontFamily, double points)
        {
            using (var buffer = new MemoryStream())
            {
                using (WordprocessingDocument document = WordprocessingDocument.Create(buffer, WordprocessingDocumentType.Document))
                {
                    var table = new Table();
                    // Fixed layout makes Word use the grid and cell widths as given instead of
                    // sizing columns to their content.
                    var properties = new TableProperties(new TableLayout { Type = TableLayoutValues.Fixed });
                    if (_borderColor.HasValue)
                    {
                        string color = Hex(_borderColor.Value);
                        // Border size is in eighths of a point, so 4 gives a half-point line on
                        // all outer and inner edges.
                        properties.Append(new TableBorders(
                            new TopBorder { Val = BorderValues.Single, Color = color, Size = 4 }, new LeftBorder { Val = BorderValues.Single, Color = color, Size = 4 },
                            new BottomBorder { Val = BorderValues.Single, Color = color, Size = 4 }, new RightBorder { Val = BorderValues.Single, Color = color, Size = 4 },
                            new InsideHorizontalBorder { Val = BorderValues.Single, Color = color, Size = 4 }, new InsideVerticalBorder { Val = BorderValues.Single, Color = color, Size = 4 }));
                    }
                    table.Append(properties);
                    // Grid widths are in twips; see Twips.
                    table.Append(new TableGrid(widths.Select(w => new GridColumn { Width = Twips(w) })));
                    foreach (Line line in lines)
                    {
                        var row = new TableRow();
                        // A header Line takes the header row colour; any other Line takes its own
                        // Background cut to its low 24 bits as six hex digits, so 0x00FF8000 gives
                        // "FF8000". Null means no shading.
                        string fill = line.IsHeader && _headerRowColor.HasValue ? Hex(_headerRowColor.Value) : line.Background.HasValue ? (line.Background.Value & 0xFFFFFF).ToString("X6") : null;
                        Color? fontColor = line.IsHeader ? _headerFontColor : _fontColor;
                        // Every Line writes a cell for each grid column, so rows stay aligned;
                        // positions before Offset or past the Line's cells stay empty.
                        for (int i = 0; i < widths.Length; i++)
                        {
                            int index = i - line.Offset;
                            string text = index >= 0 && index < line.Cells.Count ? line.Cells[index] : string.Empty;
                            var cellProperties = new TableCellProperties(new TableCellWidth { Width = Twips(widths[i]), Type = TableWidthUnitValues.Dxa });
                            if (fill != null)
                                cellProperties.Append(new Shading { Val = ShadingPatternValues.Clear, Fill = fill });
                            // FontSize is in half-points, so 12 pt is written as "24"; fractional
                            // values are rounded.
                            var runProperties = new RunProperties(new RunFonts { Ascii = fontFamily, HighAnsi = fontFamily }, new FontSize { Val = ((int)Math.Round(points * 2)).ToString(CultureInfo.InvariantCulture) });
                            if (line.Bold)
                                runProperties.Append(new Bold());
                            if (fontColor.HasValue)
                                runProperties.Append(new DocumentFormat.OpenXml.Wordprocessing.Color { Val = Hex(fontColor.Value) });
                            var paragraph = new Paragraph();
                            // Indentation is 200 twips per level and applies only to the Line's
                            // first own cell, so Indent 2 gives 400.
                            if (index == 0 && line.Indent > 0)
                                paragraph.Append(new ParagraphProperties(new Indentation { Left = (line.Indent * 200).ToString(CultureInfo.InvariantCulture) }));
                            var run = new Run(runProperties);
                            // Line breaks become Break elements inside one run; CRLF is reduced to
                            // LF first so that it gives one break, not two.
                            string[] textLines = text.Replace("\r\n", "\n").Split('\n');
                            for (int l = 0; l < textLines.Length; l++)
                            {
                                if (l > 0)
                                    run.Append(new Break());
                                // Preserve keeps leading and trailing spaces that Word would
                                // otherwise drop.
                                run.Append(new Text(textLines[l]) { Space = SpaceProcessingModeValues.Preserve });
                            }
                            paragraph.Append(run);
                            row.Append(new TableCell(cellProperties, paragraph));
                        }
                        table.Append(row);
                    }
                    MainDocumentPart main = document.AddMainDocumentPart();
                    // The empty paragraph after the table keeps the body from ending with the
                    // table.
                    main.Document = new Document(new Body(table, new Paragraph()));
                }
                // The package is complete only once the WordprocessingDocument above is disposed;
                // the buffer is then rewound before the copy.
                buffer.Position = 0;
                buffer.CopyTo(stream);
            }
        }

        /// <summary>
        /// Draws the grid onto landscape pages, one Line per text line, and starts a new page
        /// whenever the next Line would pass the bottom margin. Text stays on one line: line breaks
        /// become spaces and anything wider than the cell is clipped.
        /// </summary>
        private void WritePdf(List<Line> lines, double[] widths, Stream stream, string fontFamily, double points)
        {
            // Lets PdfSharp find the named font among the installed Windows fonts when it runs on
            // Windows.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            var document = new PdfDocument();
            // Margins and heights are in points; 36 points is half an inch.
            const double margin = 36;
            // Line height is 1.6 times the font size; scale turns pixel widths into points
            // (72/96).
            double lineHeight = points * 1.6, scale = 0.75;
            var font = new XFont(fontFamily, points);
            var bold = new XFont(fontFamily, points, XFontStyleEx.Bold);
            XGraphics graphics = null;
            PdfPage page = null;
            double y = 0;
            foreach (Line line in lines)
            {
                // The first Line always opens a page because graphics starts null; y restarts at
                // the top margin on each new page.
                if (graphics == null || y + lineHeight > page.Height.Point - margin)
                {
                    graphics?.Dispose();
                    page = document.AddPage();
                    // Every page is landscape.
                    page.Orientation = PdfSharp.PageOrientation.Landscape;
                    graphics = XGraphics.FromPdfPage(page);
                    y = margin;
                }
                double x = margin;
                for (int i = 0; i < widths.Length; i++)
                {
                    double width = widths[i] * scale;
                    var box = new XRect(x, y, width, lineHeight);
                    // Header cells take the header row colour, or no fill; body cells take their
                    // Background made opaque by setting the alpha byte, so 0x336699 becomes ARGB
                    // 0xFF336699.
                    Color? fill = line.IsHeader ? _headerRowColor : line.Background.HasValue ? Color.FromArgb((int)(line.Background.Value | 0xFF000000)) : null;
                    if (fill.HasValue)
                        graphics.DrawRectangle(new XSolidBrush(XColor.FromArgb(fill.Value.ToArgb())), box);
                    if (_borderColor.HasValue)
                        graphics.DrawRectangle(new XPen(XColor.FromArgb(_borderColor.Value.ToArgb()), 0.5), box);
                    int index = i - line.Offset;
                    if (index >= 0 && index < line.Cells.Count)
                    {
                        Color color = (line.IsHeader ? _headerFontColor : _fontColor) ?? Color.Black;
                        // The Line's first own cell is shifted 10 points per tree level.
                        double indent = index == 0 ? line.Indent * 10 : 0;
                        // The clip is pushed and popped around each cell so text never spills into
                        // the next cell and the clip doesn't carry over.
                        graphics.Save();
                        graphics.IntersectClip(box);
                        graphics.DrawString(line.Cells[index].Replace("\r\n", " ").Replace('\n', ' '), line.Bold ? bold : font, new XSolidBrush(XColor.FromArgb(color.ToArgb())),
                            new XRect(x + 2 + indent, y, width - 4 - indent, lineHeight), XStringFormats.CenterLeft);
                        graphics.Restore();
                    }
                    x += width;
                }
                y += lineHeight;
            }
            // Makes sure the document has at least one page before saving, even when the loop drew
            // nothing.
            if (graphics == null)
                document.AddPage();
            graphics?.Dispose();
            document.Save(stream, false);
        }

        /// <summary>
        /// At 96 pixels per inch a pixel is 15 twips, so 100 px gives "1500".
        /// </summary>
        private static string Twips(double pixels) => ((int)Math.Round(pixels * 15)).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Alpha is dropped; opaque pure red becomes "FF0000".
        /// </summary>
        private static string Hex(Color color) => color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }
}
