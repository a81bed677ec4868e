// Stand-in for Microsoft.Office.Interop.Excel, the interop assembly of Excel's object model.
// Excel is a host program that can't run here: the project opens workbooks in a running Excel and waits for them
// to close, so these are the plain interfaces it names; nothing here implements them.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename);
    }

    public delegate void WorkbookEvents_BeforeCloseEventHandler(ref bool Cancel);

    public interface Workbook
    {
        event WorkbookEvents_BeforeCloseEventHandler BeforeClose;
    }
}
