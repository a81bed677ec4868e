/*
 * Turns report data into a flat list of Line objects that keep the raw values and their columns,
 * then writes that list as CSV, as a new one-sheet workbook, or into a sheet of an existing
 * workbook. HierarchicalLines and MasterDetailLines build the lists. Write serves the exported
 * stream and WriteIntoWorkbook a copy of a given workbook saved to a file, and both workbook paths
 * end in WriteSheet. WriteSheet turns each value into a typed cell through ValueCell and
 * NumberFormat, and takes its style index from a StyleBook that adds each distinct style
 * combination to the stylesheet once per call.
 */
using System;
using System.Collections.Generic;
using Color = System.Drawing.Color;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport
{
    /// <summary>
    /// Writes a report (columns and rows of values) as an Excel workbook or as CSV: a heading row,
    /// then the rows, child rows one outline level below their parent, detail rows indented by one
    /// column under their master row. Values are written by the column's data type and number format.
    /// </summary>
    public class ExcelReportGenerator
    {
        /// <summary>
        /// Pixel width taken for one character, both to estimate content width and to turn pixel
        /// widths into Excel's character-based column widths.
        /// </summary>
        private const double PixelsPerCharacter = 7d;

        /// <summary>
        /// Width in pixels for report columns without ColumnWidth.
        /// </summary>
        private readonly int _minimumColumnWidth;
        private readonly bool _calculateColumnWidthFromContent;
        private readonly Color? _headerFontColor;
        private readonly Color? _headerRowColor;
        /// <summary>
        /// When set, every cell gets a thin border in this colour.
        /// </summary>
        private readonly Color? _borderColor;
        private readonly Color? _fontColor;

        /// <param name="minimumColumnWidth">Width of a column in pixels where the column names none.</param>
        /// <param name="calculateColumnWidthFromContent">Widen columns to their longest value.</param>
        public ExcelReportGenerator(int minimumColumnWidth, bool calculateColumnWidthFromContent, Color? headerFontColor, Color? headerRowColor, Color? borderColor, Color? fontColor)
        {
            _minimumColumnWidth = minimumColumnWidth;
            _calculateColumnWidthFromContent = calculateColumnWidthFromContent;
            _headerFontColor = headerFontColor;
            _headerRowColor = headerRowColor;
            _borderColor = borderColor;
            _fontColor = fontColor;
        }

        /// <summary>Writes the rows and their child rows; extension ".csv" writes CSV with the separator.</summary>
        public void ExportHierarchical(Dictionary<string, ReportColumnInfo> columns, List<HierarchicalReportRowData> rows, Stream stream, string fontFamily, double fontSize, string extension = ".xlsx", string separator = ",")
        {
            // Headings are always written here.
            Write(HierarchicalLines(columns, rows, true), stream, fontFamily, fontSize, extension, separator);
        }

        /// <summary>Writes the master rows, each followed by its detail rows; extension ".csv" writes CSV with the separator.</summary>
        public void Export(Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows, Stream stream, string fontFamily, double fontSize, string extension = ".xlsx", string separator = ",")
        {
            Write(MasterDetailLines(masterColumns, detailColumns, rows, true), stream, fontFamily, fontSize, extension, separator);
        }

        /// <summary>
        /// Writes the rows into the worksheet of the workbook read from workbookStream (the sheet is
        /// added when missing), replacing its rows from startRow (0-based) on, and saves the workbook
        /// to filePath.
        /// </summary>
        public void GenerateHierarchicalQuery(string filePath, Stream workbookStream, Dictionary<string, ReportColumnInfo> columns, List<HierarchicalReportRowData> rows, string fontFamily, double fontSize, int startRow, string worksheetName, bool createHeadings)
        {
            // With createHeadings false, the main header and all detail headers are left out, so
            // only data rows are written.
            WriteIntoWorkbook(HierarchicalLines(columns, rows, createHeadings), filePath, workbookStream, fontFamily, fontSize, startRow, worksheetName);
        }

        /// <summary>As <see cref="GenerateHierarchicalQuery"/>, for master rows with their detail rows.</summary>
        public void GenerateQueryInstance(string filePath, Stream workbookStream, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows, string fontFamily, double fontSize, int startRow, string worksheetName, bool createHeadings)
        {
            WriteIntoWorkbook(MasterDetailLines(masterColumns, detailColumns, rows, createHeadings), filePath, workbookStream, fontFamily, fontSize, startRow, worksheetName);
        }

        /// <summary>
        /// One output row whose values keep their types, so numbers and dates can become numeric
        /// cells.
        /// </summary>
        private class Line
        {
            /// <summary>
            /// The report column of each value, by position; each cell's style, width and hidden
            /// state come from it.
            /// </summary>
            public List<ReportColumnInfo> Columns;
            public List<object> Values;
            /// <summary>
            /// Number of grid columns left empty before the first value; 1 for detail rows and
            /// detail headers.
            /// </summary>
            public int Offset;
            /// <summary>
            /// Outline level of the sheet row; 0 means none.
            /// </summary>
            public int Level;
            public bool IsHeader;
            public bool Bold;
            /// <summary>
            /// RGB colour in the low 24 bits.
            /// </summary>
            public long? Background;
        }

        /// <summary>
        /// Returns every column, hidden ones included, so hidden columns keep their places:
        /// WriteSheet hides their sheet columns and WriteCsv drops them. A null dictionary gives no
        /// columns.
        /// </summary>
        private static List<ReportColumnInfo> Visible(Dictionary<string, ReportColumnInfo> columns)
        {
            return (columns ?? new Dictionary<string, ReportColumnInfo>()).Values.ToList();
        }

        private static Line Header(List<ReportColumnInfo> columns, int offset, int level)
        {
            // Header values are strings, DisplayName or else Key; WriteSheet and WriteCsv rely on
            // this when they cast them.
            return new Line { Columns = columns, Values = columns.Select(c => (object)(c.DisplayName ?? c.Key)).ToList(), Offset = offset, Level = level, IsHeader = true, Bold = true };
        }

        private static List<object> ValuesOf(List<ReportColumnInfo> columns, IDictionary<string, object> data)
        {
            // A null data dictionary, a missing key or a null value takes the column's
            // DefaultValue; an EnumText label then replaces the value where there is one, so
            // enumeration values are written as text.
            return columns.Select(c => data != null && data.TryGetValue(c.Key, out object value) && value != null ? value : c.DefaultValue)
                .Select((value, i) => (object)columns[i].EnumText(value) ?? value).ToList();
        }

        private static List<Line> HierarchicalLines(Dictionary<string, ReportColumnInfo> columns, List<HierarchicalReportRowData> rows, bool createHeadings)
        {
            List<ReportColumnInfo> visible = Visible(columns);
            var lines = new List<Line>();
            if (createHeadings)
                lines.Add(Header(visible, 0, 0));
            // Depth-first: each row is followed by all its descendants, and depth becomes the
            // outline level, so a grandchild gets level 2.
            void Add(IEnumerable<HierarchicalReportRowData> level, int depth)
            {
                foreach (HierarchicalReportRowData row in level ?? Enumerable.Empty<HierarchicalReportRowData>())
                {
                    lines.Add(new Line { Columns = visible, Values = ValuesOf(visible, row.Data), Level = depth, Bold = row.RowWeight == ReportRowWeight.Bold, Background = row.BackgroundColor });
                    Add(row.ChildRows, depth + 1);
                }
            }
            Add(rows, 0);
            return lines;
        }

        private static List<Line> MasterDetailLines(Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows, bool createHeadings)
        {
            // Null column sets count as empty; without detail columns no detail rows are written.
            List<ReportColumnInfo> master = Visible(masterColumns), detail = Visible(detailColumns);
            var lines = new List<Line>();
            if (createHeadings)
                lines.Add(Header(master, 0, 0));
            foreach (ReportRowData row in rows ?? new List<ReportRowData>())
            {
                lines.Add(new Line { Columns = master, Values = ValuesOf(master, row.Data) });
                if (row.DetailData == null || row.DetailData.Count == 0 || detail.Count == 0)
                    continue;
                if (createHeadings)
                    lines.Add(Header(detail, 1, 1));
                lines.AddRange(row.DetailData.Select(d => new Line { Columns = detail, Values = ValuesOf(detail, d), Offset = 1, Level = 1 }));
            }
            return lines;
        }

        private void Write(List<Line> lines, Stream stream, string fontFamily, double fontSize, string extension, string separator)
        {
            // Only ".csv" (any case) writes CSV; every other extension writes an xlsx workbook.
            if (string.Equals(extension, ".csv", StringComparison.OrdinalIgnoreCase))
            {
                // An empty or null separator falls back to a comma.
                WriteCsv(lines, stream, string.IsNullOrEmpty(separator) ? "," : separator);
                return;
            }
            using (var workbook = new MemoryStream())
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(workbook, SpreadsheetDocumentType.Workbook))
                {
                    // The new workbook starts with an empty sheet list; WriteSheet adds the
                    // "Report" sheet and the stylesheet.
                    document.AddWorkbookPart().Workbook = new Workbook(new Sheets());
                    WriteSheet(document, "Report", lines, 0, fontFamily, fontSize);
                }
                // The package reaches the memory stream when the document is disposed, so the copy
                // comes after the using block and starts from the beginning.
                workbook.Position = 0;
                workbook.CopyTo(stream);
            }
        }

        private void WriteIntoWorkbook(List<Line> lines, string filePath, Stream workbookStream, string fontFamily, double fontSize, int startRow, string worksheetName)
        {
            using (var workbook = new MemoryStream())
            {
                // The given workbook is copied into a memory stream that can be opened for
                // editing; the caller's stream is only read.
                workbookStream.CopyTo(workbook);
                workbook.Position = 0;
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(workbook, true))
                    WriteSheet(document, string.IsNullOrEmpty(worksheetName) ? "Report" : worksheetName, lines, Math.Max(0, startRow), fontFamily, fontSize);
                // Written after the document is disposed, so the saved bytes hold all changes; a
                // file already at filePath is overwritten.
                File.WriteAllBytes(filePath, workbook.ToArray());
            }
        }

        private static void WriteCsv(List<Line> lines, Stream stream, string separator)
        {
            // UTF-8 with a byte order mark. The writer is only flushed, never disposed, because
            // disposing it would also close the caller's stream.
            var writer = new StreamWriter(stream, new UTF8Encoding(true));
            foreach (Line line in lines)
            {
                // A CSV file cannot hide a column, so a hidden column is left out.
                IEnumerable<string> cells = Enumerable.Repeat(string.Empty, line.Offset).Concat(line.Values.Select((v, i) => line.IsHeader ? (string)v : Text(v, line.Columns[i])).Where((c, i) => !line.Columns[i].IsHidden));
                // A cell is quoted when it holds any character of the separator, a quote, CR or
                // LF, and its inner quotes are doubled, so say "hi" becomes "say ""hi""".
                writer.WriteLine(string.Join(separator, cells.Select(c => c.IndexOfAny((separator + "\"\r\n").ToCharArray()) >= 0 ? "\"" + c.Replace("\"", "\"\"") + "\"" : c)));
            }
            writer.Flush();
        }

        /// <summary>
        /// Finds or adds the named sheet, replaces its rows after startRow with one row per Line,
        /// then rewrites the widths and hidden flags of every sheet column the Lines touched.
        /// </summary>
        private void WriteSheet(SpreadsheetDocument document, string sheetName, List<Line> lines, int startRow, string fontFamily, double fontSize)
        {
            WorkbookPart workbookPart = document.WorkbookPart;
            Sheets sheets = workbookPart.Workbook.Sheets ?? workbookPart.Workbook.AppendChild(new Sheets());
            Sheet sheet = sheets.Elements<Sheet>().FirstOrDefault(s => s.Name == sheetName);
            WorksheetPart worksheetPart;
            if (sheet == null)
            {
                worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new Worksheet(new SheetData());
                // The new SheetId is one above the highest existing id, or 1 for the first sheet.
                uint id = sheets.Elements<Sheet>().Select(s => s.SheetId.Value).DefaultIfEmpty(0u).Max() + 1;
                sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = id, Name = sheetName });
            }
            else
            {
                worksheetPart = (WorksheetPart)workbookPart.GetPartById(sheet.Id);
            }

            // A new StyleBook for each call: formats from earlier calls are never matched, only
            // added to.
            var styles = new StyleBook(workbookPart, fontFamily, fontSize);
            SheetData sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            // Sheet rows are 1-based, so startRow 2 keeps rows 1 and 2 and replaces everything
            // from row 3 on, where the first Line is then written. Rows without a RowIndex are
            // kept.
            foreach (Row old in sheetData.Elements<Row>().Where(r => r.RowIndex != null && r.RowIndex.Value > startRow).ToList())
                old.Remove();

            var widths = new Dictionary<int, double>();
            var hidden = new Dictionary<int, bool>();
            uint rowIndex = (uint)startRow;
            foreach (Line line in lines)
            {
                // Row numbers count up from startRow + 1.
                var row = new Row { RowIndex = ++rowIndex };
                if (line.Level > 0)
                    row.OutlineLevel = (byte)Math.Min(line.Level, 7);
                for (int i = 0; i < line.Values.Count; i++)
                {
                    int columnIndex = line.Offset + i;
                    ReportColumnInfo column = line.Columns[i];
                    Cell cell = line.IsHeader
                        ? new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(line.Values[i] as string ?? string.Empty)) }
                        : ValueCell(line.Values[i], column, out _);
                    // Header cells keep the General format (0).
                    uint numberFormat = line.IsHeader ? 0u : NumberFormat(line.Values[i], column);
                    // Column index 1 in row 3 gives "B3".
                    cell.CellReference = ColumnName(columnIndex) + rowIndex;
                    // Header Lines use the header font and row colours; body Lines use the plain
                    // font colour and their own Background.
                    cell.StyleIndex = styles.Get(line.Bold, line.IsHeader ? _headerFontColor : _fontColor, line.IsHeader ? Argb(_headerRowColor) : Argb(line.Background), _borderColor, numberFormat);
                    row.Append(cell);

                    // Width in pixels; a sheet column shared by master and detail Lines keeps the
                    // widest width any of them asks for.
                    double width = column.ColumnWidth ?? _minimumColumnWidth;
                    if (_calculateColumnWidthFromContent)
                        width = Math.Max(width, (line.IsHeader ? (string)line.Values[i] : Text(line.Values[i], column)).Length * PixelsPerCharacter + 10);
                    widths[columnIndex] = widths.TryGetValue(columnIndex, out double known) ? Math.Max(known, width) : width;
                    // A sheet column is hidden when every report column written into it is.
                    hidden[columnIndex] = (!hidden.TryGetValue(columnIndex, out bool isHidden) || isHidden) && column.IsHidden;
                }
                sheetData.Append(row);
            }

            if (widths.Count > 0)
            {
                // All existing column definitions are replaced, including those for columns the
                // Lines don't touch.
                worksheetPart.Worksheet.RemoveAllChildren<Columns>();
                // Excel widths are in characters: pixels divided by 7 and rounded to two places,
                // so 100 px gives 14.29. Min and Max are 1-based, and Hidden is left out for shown
                // columns.
                var columns = new Columns(widths.OrderBy(w => w.Key).Select(w => new Column { Min = (uint)w.Key + 1, Max = (uint)w.Key + 1, Width = Math.Round(w.Value / PixelsPerCharacter, 2), CustomWidth = true, Hidden = hidden[w.Key] ? true : null }));
                // The schema puts the column list before the sheet data, so it is inserted there
                // rather than appended.
                worksheetPart.Worksheet.InsertBefore(columns, sheetData);
            }
            worksheetPart.Worksheet.Save();
            workbookPart.Workbook.Save();
        }

        // The cell of a value, by the column's data type: numbers, truth values, dates and times as
        // such, rich text as its text, everything else as its text.
        private static Cell ValueCell(object value, ReportColumnInfo column, out bool isNumber)
        {
            isNumber = true;
            switch (value)
            {
                case null:
                    isNumber = false;
                    return new Cell();
                case DateTime date:
                    // Dates are stored as their OLE Automation serial; the format from
                    // NumberFormat makes them show as dates.
                    return new Cell { CellValue = new CellValue(date.ToOADate().ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number };
                case TimeSpan time:
                    // Durations are stored as fractions of a day, so 6 hours gives 0.25.
                    return new Cell { CellValue = new CellValue(time.TotalDays.ToString(CultureInfo.InvariantCulture)), DataType = CellValues.Number };
                case bool flag:
                    // Boolean cells hold 1 or 0.
                    return new Cell { CellValue = new CellValue(flag ? "1" : "0"), DataType = CellValues.Boolean };
                case byte[] _:
                    // Binary values give an empty cell.
                    isNumber = false;
                    return new Cell();
            }
            if (IsNumeric(value))
                return new Cell { CellValue = new CellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture)), DataType = CellValues.Number };
            isNumber = false;
            // Everything else, strings included, is written as inline text; Preserve keeps leading
            // and trailing spaces.
            return new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(Text(value, column)) { Space = SpaceProcessingModeValues.Preserve }) };
        }

        private static bool IsNumeric(object value)
        {
            // Only these primitive types count; all other values are written as text.
            return value is int || value is long || value is short || value is decimal || value is double || value is float || value is uint || value is ulong || value is byte;
        }

        private static string Text(object value, ReportColumnInfo column)
        {
            // Text of a value as it appears in CSV and in content-width estimates.
            switch (value)
            {
                case null:
                case byte[] _:
                    return string.Empty;
                case ReportStateData state:
                    return state.StateText ?? string.Empty;
                // RichText columns always convert; other strings convert only when they are RTF.
                case string text when column.Datatype == ReportCellDataType.RichText || RtfConverter.IsRTF(text):
                    return RtfConverter.ConvertToText(text);
                case IFormattable formattable:
                    // Formattable values use their default format in the current culture; the
                    // column's number format isn't applied here.
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }

        // Built-in number formats: 2 = 0.00, 14 = date, 22 = date and time, 49 = text; 46 = [h]:mm:ss.
        private static uint NumberFormat(object value, ReportColumnInfo column)
        {
            // The column's style format wins; a column without one still gets a date or duration
            // format from the value's type, so serials never show as bare numbers.
            switch (column.CellStyleFormat)
            {
                case ReportCellStyleFormat.Date: return 14;
                case ReportCellStyleFormat.DateTime: return 22;
                case ReportCellStyleFormat.Time:
                // A duration gets [h]:mm:ss, which counts hours past 24; a DateTime gets 20, which
                // is h:mm; other values stay General.
                case ReportCellStyleFormat.TimeSpan: return value is TimeSpan ? 46u : value is DateTime ? 20u : 0u;
                case ReportCellStyleFormat.DECIMAL_2_CELL: return 2;
                // The text format applies to string values only.
                case ReportCellStyleFormat.Text: return value is string ? 49u : 0u;
            }
            return value is DateTime ? 22u : value is TimeSpan ? 46u : 0u;
        }

        /// <summary>
        /// Turns a 0-based index into column letters, the reverse of reading a reference: 0 gives
        /// A, 25 gives Z, 26 gives AA, 27 gives AB.
        /// </summary>
        private static string ColumnName(int index)
        {
            string name = string.Empty;
            // The index is shifted to 1-based and taken apart in bijective base 26, last letter
            // first.
            for (index++; index > 0; index = (index - 1) / 26)
                name = (char)('A' + (index - 1) % 26) + name;
            return name;
        }

        /// <summary>
        /// ARGB hex with alpha forced to FF; the colour's own alpha is dropped.
        /// </summary>
        private static string Argb(Color? color) => color.HasValue ? "FF" + color.Value.R.ToString("X2") + color.Value.G.ToString("X2") + color.Value.B.ToString("X2") : null;

        /// <summary>
        /// Only the low 24 bits are kept, so 0x8000 gives "FF008000".
        /// </summary>
        private static string Argb(long? rgb) => rgb.HasValue ? "FF" + (rgb.Value & 0xFFFFFF).ToString("X6") : null;

        /// <summary>The cell formats of a workbook: each combination of font, fill, border and number format is added once.</summary>
        private class StyleBook
        {
            /// <summary>
            /// The workbook's stylesheet, changed in place and saved with the workbook.
            /// </summary>
            private readonly Stylesheet _stylesheet;
            private readonly string _fontFamily;
            private readonly double _fontSizeInPoints;
            /// <summary>
            /// Cell format index for each style key this instance has already added.
            /// </summary>
            private readonly Dictionary<string, uint> _formats = new Dictionary<string, uint>();

            public StyleBook(WorkbookPart workbookPart, string fontFamily, double fontSizeInPx)
            {
                WorkbookStylesPart part = workbookPart.WorkbookStylesPart ?? workbookPart.AddNewPart<WorkbookStylesPart>();
                if (part.Stylesheet == null)
                {
                    part.Stylesheet = new Stylesheet(
                        new Fonts(new Font()),
                        new Fills(new Fill(new PatternFill { PatternType = PatternValues.None }), new Fill(new PatternFill { PatternType = PatternValues.Gray125 })),
                        new Borders(new Border()),
                        new CellFormats(new CellFormat()));
                }
                _stylesheet = part.Stylesheet;
                _fontFamily = string.IsNullOrEmpty(fontFamily) ? "Calibri" : fontFamily;
                // Defaults: Calibri, and 11 points when the size is zero or negative; otherwise
                // pixels × 0.75, so 16 px gives 12 pt.
                _fontSizeInPoints = fontSizeInPx > 0 ? Math.Round(fontSizeInPx * 0.75, 1) : 11;
            }

            /// <summary>
            /// Returns the cell format index for one mix of bold, font colour, fill, border colour
            /// and number format, adding a font, a fill, a border and a cell format the first time
            /// that mix is seen.
            /// </summary>
            public uint Get(bool bold, Color? fontColor, string fillArgb, Color? borderColor, uint numberFormat)
            {
                bool border = borderColor.HasValue;
                // The key holds the colours as hex without alpha, so colours that differ only in
                // alpha share a style.
                string key = string.Join("|", bold, Argb(fontColor), fillArgb, Argb(borderColor), numberFormat);
                if (_formats.TryGetValue(key, out uint index))
                    return index;

                var font = new Font();
                if (bold)
                    font.Append(new Bold());
                font.Append(new FontSize { Val = _fontSizeInPoints });
                if (fontColor.HasValue)
                    font.Append(new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = Argb(fontColor) });
                font.Append(new FontName { Val = _fontFamily });
                uint fontId = Append(_stylesheet.Fonts, font);

                // No fill uses fill 0, the empty pattern.
                uint fillId = 0;
                if (fillArgb != null)
                    fillId = Append(_stylesheet.Fills, new Fill(new PatternFill(new ForegroundColor { Rgb = fillArgb }) { PatternType = PatternValues.Solid }));

                // No border uses border 0.
                uint borderId = 0;
                if (border)
                {
                    BorderPropertiesType Side(BorderPropertiesType side)
                    {
                        side.Style = BorderStyleValues.Thin;
                        side.Color = new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = Argb(borderColor) };
                        return side;
                    }
                    borderId = Append(_stylesheet.Borders, new Border(Side(new LeftBorder()), Side(new RightBorder()), Side(new TopBorder()), Side(new BottomBorder()), new DiagonalBorder()));
                }

                index = Append(_stylesheet.CellFormats, new CellFormat
                {
                    FontId = fontId, FillId = fillId, BorderId = borderId, NumberFormatId = numberFormat,
                    ApplyFont = true, ApplyFill = fillId != 0, ApplyBorder = border, ApplyNumberFormat = numberFormat != 0
                });
                _formats[key] = index;
                return index;
            }

            /// <summary>
            /// Appends an item and returns its 0-based index, keeping the list's count attribute
            /// equal to its number of children; a list of 2 fills returns 2 for a new one.
            /// </summary>
            private static uint Append(OpenXmlElement list, OpenXmlElement item)
            {
                list.Append(item);
                uint count = (uint)list.ChildElements.Count;
                list.SetAttribute(new OpenXmlAttribute("count", string.Empty, count.ToString(CultureInfo.InvariantCulture)));
                return count - 1;
            }
        }
    }
}
