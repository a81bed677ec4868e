/*
 * Handler shape for entity export notifications: a sender plus EntityExportedHandlerArgs.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public delegate void EntityExportedHandler(
        object sender,
        EntityExportedHandlerArgs args);
}
