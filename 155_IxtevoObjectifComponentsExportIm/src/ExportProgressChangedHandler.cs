/*
 * Handler shape for export progress notifications: a sender plus ExportProgressChangedEventArgs.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public delegate void ExportProgressChangedHandler(object sender,
        ExportProgressChangedEventArgs e);
}
