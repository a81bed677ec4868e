/*
 * Handler shape for entity import notifications: a sender plus EntityImportedEventArgs.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public delegate void EntityImportedHandler(
        object sender,
        EntityImportedEventArgs e);
}
