// Stand-in for Microsoft.Office.Interop.PowerPoint, the interop assembly of PowerPoint's object model.
// PowerPoint is a host program that can't run here: these are the plain interfaces the project names, which only
// a running PowerPoint hands out; nothing here implements them.
namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application
    {
    }

    public interface Presentation
    {
        string FullName { get; }
    }
}
