/*
 * Passes the object that is about to be exported to an ElementExporting handler. The handler can
 * set Cancel so that the exporter writes nothing for that object.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport
{
    internal class ExportingReqIfElementEventArgs
    {
        internal object Element { get; private set; }

        public ExportingReqIfElementEventArgs(object element)
        {
            Element = element;
        }

        internal bool Cancel { get; set; }
    }
}
