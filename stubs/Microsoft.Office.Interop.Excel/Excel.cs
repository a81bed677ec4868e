// Stand-in for Microsoft.Office.Interop.Excel, the interop assembly of Excel's object model.
// Excel is a host program that can't run here: the project only keeps workbooks that a running Excel hands out,
// so this is the plain interface it names; nothing here implements it.
namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook
    {
    }
}
