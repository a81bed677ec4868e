/*
 * Converts the share of exported to marked entities in the export context into a whole percentage.
 * ExportProgressChanged is raised only when that value rises above the last one seen.
 */
using System;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ExportProgress
    {
        private int _lastExportProgress;
        public event ExportProgressChangedHandler ExportProgressChanged;

        public void IncreaseExportProgress(ExportContextBase context)
        {
            // With zero marked entities it returns early, avoiding a division by zero and raising
            // no event.
            if (context.EntitiesMarkedCount == 0)
            {
                return;
            }

            // For example, 1 of 3 exported gives 33.33, which becomes 33. Convert.ToInt32 rounds
            // halves to even, so 12.5 gives 12.
            int exportProgress = Convert.ToInt32((context.EntitiesExportedCount * 1d / context.EntitiesMarkedCount) * 100d);
            if (exportProgress > _lastExportProgress)
            {
                var eventArgs = new ExportProgressChangedEventArgs
                {
                    PercentageDone = exportProgress
                };
                InvokeExportProgress(eventArgs);
            }
            // Stored even when lower, so after a drop a later rise is reported again.
            _lastExportProgress = exportProgress;
        }

        private void InvokeExportProgress(ExportProgressChangedEventArgs eventArgs)
        {
            var handlers = ExportProgressChanged;
            if (handlers != null)
            {
                handlers(this, eventArgs);
            }
        }
    }
}
