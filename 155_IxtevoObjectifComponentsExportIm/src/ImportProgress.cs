
/*
 * Exposes an ImportProgressChanged event whose handlers receive ImportProgressChangedEventArgs.
 * InvokeImportProgressChanged raises it only when at least one handler is attached.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ImportProgress
    {
        private int _lastImportProgress;
        public event ImportProgressChangedHandler ImportProgressChanged;

        public void UpdateImportProgress(ImportContextBase context)
        {
        }

        private void InvokeImportProgressChanged(ImportProgressChangedEventArgs importProgressChangedEventArgs)
        {
            if (ImportProgressChanged != null)
            {
                ImportProgressChanged(this, importProgressChangedEventArgs);
            }
        }
    }
}
