/*
 * Reads a semicolon-separated CSV through the service chosen by file extension: header names
 * become columns, and the lines after the header become rows.
 */
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells;
using Xunit;

public class CellsServiceTests
{
    [Fact]
    public void CsvColumnsAndRowsAreRead()
    {
        CellsService service = CellsService.GetCellsServiceFromExtension(".CSV", ";");
        // The quoted cell holds an escaped separator and doubled quotes, which read back as a;"b";
        // the last line has only empty cells and gives no row.
        byte[] csv = Encoding.UTF8.GetBytes("Name;State\r\n\"a;\"\"b\"\"\";open\r\nc;open\r\n;\r\n");

        var columns = service.GetColumnInfosFromExcel(new MemoryStream(csv)).ToList();
        Assert.Equal(new[] { "Name", "State" }, columns.Select(c => c.HeaderName));
        Assert.Equal(new[] { "open" }, columns[1].ExistingRepresentableValues);

        var rows = service.GetRowInfosFromExcel(new MemoryStream(csv)).ToList();
        Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.RowIdx));
        Assert.Equal("a;\"b\"", rows[0].ExistingValues[0]);
        Assert.IsType<ExcelCellsService>(CellsService.GetCellsServiceFromExtension("xlsx", null));
    }
}
