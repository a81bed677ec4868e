// The part of ThisDocument and the Globals class that Visual Studio generates into a Word document
// customization project (ThisDocument.Designer.cs): the Word application the host hands over, and the
// static access to the document and to the factory of the VSTO runtime.
namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    public sealed partial class ThisDocument
    {
        internal Microsoft.Office.Interop.Word.Application ThisApplication;
    }

    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisDocument ThisDocument { get; set; }

        internal static Microsoft.Office.Tools.Word.Factory Factory { get; set; }
    }
}
