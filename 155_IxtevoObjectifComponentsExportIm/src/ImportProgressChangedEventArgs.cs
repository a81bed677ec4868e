/*
 * Carries the import completion percentage to ImportProgressChanged handlers.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ImportProgressChangedEventArgs
    {
        public long PercentageDone { get; set; }
    }
}
