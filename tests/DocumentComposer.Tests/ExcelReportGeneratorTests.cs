/*
 * Exports report rows with ExcelReportGenerator and inspects the result. Hierarchical rows become
 * an xlsx sheet named Report, with child rows outlined one level down. Flat rows with detail rows
 * become CSV text. Column settings decide which columns are hidden and what text enumeration
 * values show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Xunit;

public class ExcelReportGeneratorTests
{
    /// <summary>
    /// Two shared columns: a rich-text name and a number formatted with two decimals.
    /// </summary>
    private static readonly Dictionary<string, ReportColumnInfo> Columns = new Dictionary<string, ReportColumnInfo>
    {
        { "name", new ReportColumnInfo { Key = "name", DisplayName = "Name", Datatype = ReportCellDataType.RichText } },
        { "hours", new ReportColumnInfo { Key = "hours", DisplayName = "Hours", Datatype = ReportCellDataType.NUMBER, CellStyleFormat = ReportCellStyleFormat.DECIMAL_2_CELL } }
    };

    private static ExcelReportGenerator Generator() => new ExcelReportGenerator(150, true, System.Drawing.Color.White, System.Drawing.Color.Gray, System.Drawing.Color.Black, null);

    [Fact]
    public void HierarchicalRowsBecomeOutlinedCells()
    {
        var child = new HierarchicalReportRowData { Data = { ["name"] = "Child", ["hours"] = 2.5 } };
        // The parent's name is RTF, which the export reduces to its text; the parent has no hours,
        // so its second cell is empty.
        var parent = new HierarchicalReportRowData { Data = { ["name"] = @"{\rtf1 Parent}" }, ChildRows = { child }, RowWeight = ReportRowWeight.Bold };
        var stream = new MemoryStream();
        Generator().ExportHierarchical(Columns, new List<HierarchicalReportRowData> { parent }, stream, "Arial", 12);

        stream.Position = 0;
        List<Row> rows;
        using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
        {
            rows = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().ToList();
            // Cells come in row order: the header, then the parent, then the child, whose 2.5 is
            // stored as a number.
            Assert.Equal(new[] { "Name", "Hours", "Parent", "", "Child", "2.5" }, rows.SelectMany(r => r.Elements<Cell>()).Select(c => c.InnerText));
            Assert.Equal(CellValues.Number, rows[2].Elements<Cell>().Last().DataType.Value);
            // The parent at row index 1 has no outline level, and its child at index 2 is at level
            // 1.
            Assert.Null(rows[1].OutlineLevel);
            Assert.Equal(1, rows[2].OutlineLevel.Value);
        }
        // The sheet name is read back through the cells service from a new stream over the same
        // bytes.
        Assert.Equal(new List<string> { "Report" }, new ExcelCellsService().GetExcelSheetNames(new MemoryStream(stream.ToArray())));
    }

    [Fact]
    public void CsvQuotesValuesAndIndentsDetailRows()
    {
        var rows = new List<ReportRowData>
        {
            new ReportRowData { Data = new Dictionary<string, object> { ["name"] = "a;b", ["hours"] = 1 }, DetailData = new List<Dictionary<string, object>> { new Dictionary<string, object> { ["name"] = "d" } } }
        };
        var detail = new Dictionary<string, ReportColumnInfo> { { "name", Columns["name"] } };
        var stream = new MemoryStream();
        // The last two arguments select CSV output and its separator.
        Generator().Export(Columns, detail, rows, stream, "Arial", 12, ".csv", ";");

        // The UTF-8 byte order mark is stripped before the text is split into lines.
        string[] lines = Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF').Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        // The value containing the separator is quoted. The detail block follows its row with its
        // own header line, shifted one column right by an empty first field.
        Assert.Equal(new[] { "Name;Hours", "\"a;b\";1", ";Name", ";d" }, lines);
    }

    [Fact]
    public void HiddenColumnsAreHiddenAndEnumerationValuesShowTheirNames()
    {
        var columns = new Dictionary<string, ReportColumnInfo>
        {
            { "id", new ReportColumnInfo { Key = "id", DisplayName = "Id", IsHidden = true } },
            { "state", new ReportColumnInfo { Key = "state", DisplayName = "State", EnumValues = new Dictionary<long, string> { { 1, "Open" }, { 2, "Closed" } } } }
        };
        var stream = new MemoryStream();
        Generator().ExportHierarchical(columns, new List<HierarchicalReportRowData> { new HierarchicalReportRowData { Data = { ["id"] = 7L, ["state"] = 2 } } }, stream, "Arial", 12);

        stream.Position = 0;
        using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
        {
            Worksheet sheet = document.WorkbookPart.WorksheetParts.Single().Worksheet;
            // Hidden columns are marked on the Column elements, in column order.
            Assert.Equal(new[] { true, false }, sheet.Descendants<Column>().Select(c => c.Hidden != null && c.Hidden.Value));
            // The id is written as is, while state 2 shows the name mapped to it.
            Assert.Equal(new[] { "7", "Closed" }, sheet.Descendants<Row>().Last().Elements<Cell>().Select(c => c.InnerText));
        }
    }
}
