/*
 * Handler shape for entity marking notifications: a sender plus EntityMarkedHandlerArgs.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public delegate void EntityMarkedHandler(
        object sender,
        EntityMarkedHandlerArgs args);
}
