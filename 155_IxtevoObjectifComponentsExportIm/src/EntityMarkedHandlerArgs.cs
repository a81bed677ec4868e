/*
 * Event data holding only the export context.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityMarkedHandlerArgs
    {
        public ExportContextBase Context { get; set; }
    }
}
