/*
 * Handler shape for import progress notifications: a sender plus ImportProgressChangedEventArgs.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public delegate void ImportProgressChangedHandler(object sender, ImportProgressChangedEventArgs e);
}
