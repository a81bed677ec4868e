/*
 * Carries the percentage that ExportProgress computes from exported versus marked entities.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ExportProgressChangedEventArgs
    {
        public long PercentageDone { get; set; }
    }
}
