/*
 * Reads only the first worksheet of an xlsx workbook and returns each stored row as its 0-based
 * row number, its outline level and its cells as text keyed by 0-based column index. Cell text is
 * resolved through the shared string table, inline strings, booleans and the cell's number format,
 * so date cells come out as invariant date text and everything else as its stored value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells
{
    /// <summary>Reads Excel workbooks (xlsx).</summary>
    public class ExcelCellsService : CellsService
    {
        /// <summary>The names of the worksheets of the workbook, in their order.</summary>
        public List<string> GetExcelSheetNames(Stream workbookStream)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(workbookStream, false))
                return document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Select(s => s.Name.Value).ToList();
        }

        /// <summary>
        /// A workbook stores numbers and dates independent of a culture; they are read here as
        /// invariant text (dates as yyyy-MM-dd HH:mm:ss), so the values are in the invariant culture.
        /// </summary>
        public override CultureInfo GetCultureInfo(Stream stream) => CultureInfo.InvariantCulture;

        protected override IEnumerable<(int RowIdx, int Level, Dictionary<long, string> Values)> ReadRows(Stream stream)
        {
            var rows = new List<(int, int, Dictionary<long, string>)>();
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
            {
                WorkbookPart workbook = document.WorkbookPart;
                // Only the first sheet in workbook order is read; a workbook without sheets gives
                // no rows.
                Sheet sheet = workbook.Workbook.Sheets.Elements<Sheet>().FirstOrDefault();
                if (sheet == null)
                    return rows;
                // Shared strings and cell formats are loaded once and indexed by position; a
                // missing part gives an empty list, and lookups then fall back to their defaults.
                List<string> shared = workbook.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(s => s.InnerText).ToList() ?? new List<string>();
                List<CellFormat> formats = workbook.WorkbookStylesPart?.Stylesheet?.CellFormats?.Elements<CellFormat>().ToList() ?? new List<CellFormat>();
                var worksheet = (WorksheetPart)workbook.GetPartById(sheet.Id);
                foreach (Row row in worksheet.Worksheet.Descendants<Row>())
                {
                    var values = new Dictionary<long, string>();
                    foreach (Cell cell in row.Elements<Cell>())
                        values[ColumnIndex(cell.CellReference?.Value)] = Text(cell, shared, formats);
                    // Row numbers in the file are 1-based and may skip empty rows; the result
                    // keeps those gaps, so row 5 is returned as 4.
                    rows.Add(((int)row.RowIndex.Value - 1, row.OutlineLevel?.Value ?? 0, values));
                }
            }
            return rows;
        }

        private static string Text(Cell cell, List<string> shared, List<CellFormat> formats)
        {
            string value = cell.CellValue?.Text;
            if (cell.DataType?.Value == CellValues.SharedString)
                return int.TryParse(value, out int index) && index < shared.Count ? shared[index] : string.Empty;
            if (cell.DataType?.Value == CellValues.InlineString)
                return cell.InlineString?.InnerText ?? string.Empty;
            if (cell.DataType?.Value == CellValues.Boolean)
                return value == "1" ? bool.TrueString : bool.FalseString;
            uint style = cell.StyleIndex?.Value ?? 0;
            // A style index outside the cell format list counts as format 0, which isn't a date.
            uint format = style < formats.Count ? formats[(int)style].NumberFormatId?.Value ?? 0 : 0;
            // Built-in number format ids 14 to 22 and 45 to 47 are the date and time formats; only
            // these turn a serial into date text.
            bool isDate = format >= 14 && format <= 22 || format >= 45 && format <= 47;
            if (isDate && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double serial))
                return DateTime.FromOADate(serial).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Numbers are returned as their stored invariant text.
            return value ?? string.Empty;
        }

        // "C12" is column 2 (0-based).
        private static long ColumnIndex(string reference)
        {
            long index = 0;
            foreach (char c in reference ?? string.Empty)
            {
                if (!char.IsLetter(c))
                    break;
                // Letters are read in bijective base 26 (A = 1 … Z = 26), so "AA5" gives 27 before
                // the final −1, i.e. column 26; the first digit ends the scan.
                index = index * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
            }
            // A null or letterless reference gives −1.
            return index - 1;
        }
    }
}
