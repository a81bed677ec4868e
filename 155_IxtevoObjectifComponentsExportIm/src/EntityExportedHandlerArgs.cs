/*
 * Event arguments carrying the export context of an exported entity.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityExportedHandlerArgs
    {
        public ExportContextBase Context { get; set; }
    }
}
