/*
 * Shows the synchronization log dialog belonging to the import/export dialog model as a dialog
 * owned by the context view. The log model comes from the context model's SynchronizationLogDialog
 * property rather than from a service query, and nothing is written back after the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command which opens the RestApiImportExportDialog log dialog in the sytem.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class RestApiImportExportDialogShowLogDialogCommand : ViewModelCommand<RestApiImportExportDialogModel>
    {
        public override void Execute(RestApiImportExportDialogModel contextViewModel, object contextView)
        {
            ImportLogDialogModel synchronizationLogDialog = contextViewModel.SynchronizationLogDialog;
            ViewService.ShowDialog(synchronizationLogDialog, contextView);
        }
    }
}
