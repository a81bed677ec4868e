/*
 * Renders report rows into a Word table with WordReportGenerator.Export, writing to a memory
 * stream. The package is then reopened and each table row is flattened into its cell texts joined
 * by '|'. One test covers master rows followed by their detail rows. The other covers hidden
 * columns and enumeration values shown by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Xunit;

public class WordReportGeneratorTests
{
    [Fact]
    public void MasterRowsAndTheirDetailRowsBecomeTableRows()
    {
        var master = new Dictionary<string, ReportColumnInfo> { { "a", new ReportColumnInfo { Key = "a", DisplayName = "A" } }, { "b", new ReportColumnInfo { Key = "b", DisplayName = "B" } } };
        var detail = new Dictionary<string, ReportColumnInfo> { { "d", new ReportColumnInfo { Key = "d", DisplayName = "D" } } };
        var rows = new List<ReportRowData>
        {
            new ReportRowData { Data = new Dictionary<string, object> { ["a"] = "x", ["b"] = new ReportStateData { StateText = "Open" } }, DetailData = new List<Dictionary<string, object>> { new Dictionary<string, object> { ["d"] = "y" } } }
        };
        var stream = new MemoryStream();
        // A ReportStateData value is expected to show its StateText. The detail header and detail
        // rows are expected to leave the first cell empty, so "|D" and "|y" follow "x|Open".
        new WordReportGenerator(100, false, null, System.Drawing.Color.Gray, System.Drawing.Color.Black, null).Export(master, detail, rows, stream, "Arial", 12, ".docx");

        // Rewound so that the package is read from its start.
        stream.Position = 0;
        using (WordprocessingDocument document = WordprocessingDocument.Open(stream, false))
        {
            var cells = document.MainDocumentPart.Document.Descendants<TableRow>().Select(r => string.Join("|", r.Elements<TableCell>().Select(c => c.InnerText))).ToList();
            Assert.Equal(new[] { "A|B", "x|Open", "|D", "|y" }, cells);
        }
    }

    [Fact]
    public void HiddenColumnsAreLeftOutAndEnumerationValuesShowTheirNames()
    {
        var columns = new Dictionary<string, ReportColumnInfo>
        {
            { "id", new ReportColumnInfo { Key = "id", DisplayName = "Id", IsHidden = true } },
            { "state", new ReportColumnInfo { Key = "state", DisplayName = "State", EnumValues = new Dictionary<long, string> { { 1, "Open" }, { 2, "Closed" } } } }
        };
        // Both values are longs so they match the long keys of EnumValues. The hidden id 7 yields
        // no cell, and state 2 is shown as "Closed".
        var rows = new List<ReportRowData> { new ReportRowData { Data = new Dictionary<string, object> { ["id"] = 7L, ["state"] = 2L } } };
        var stream = new MemoryStream();
        // The detail columns are null and the row has no DetailData, so only the header and the
        // master row are expected.
        new WordReportGenerator(100, false, null, null, null, null).Export(columns, null, rows, stream, "Arial", 12, ".docx");

        stream.Position = 0;
        using (WordprocessingDocument document = WordprocessingDocument.Open(stream, false))
        {
            Assert.Equal(new[] { "State", "Closed" }, document.MainDocumentPart.Document.Descendants<TableRow>().Select(r => string.Join("|", r.Elements<TableCell>().Select(c => c.InnerText))));
        }
    }
}
