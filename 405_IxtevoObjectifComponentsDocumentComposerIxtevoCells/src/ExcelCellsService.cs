using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells
{
    /// <summary>Reads Excel workbooks.</summary>
    public class ExcelCellsService
    {
        /// <summary>The names of the worksheets of the workbook, in their order.</summary>
        public List<string> GetExcelSheetNames(Stream workbookStream)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(workbookStream, false))
                return document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Select(s => s.Name.Value).ToList();
        }
    }
}
