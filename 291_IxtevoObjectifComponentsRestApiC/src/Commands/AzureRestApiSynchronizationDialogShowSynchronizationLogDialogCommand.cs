/*
 * Opens the synchronization log dialog held by the Azure synchronization dialog model, as a dialog
 * owned by the context view; nothing is queried or changed here.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command which opens the RestApi synchronization log dialog in the sytem.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class AzureRestApiSynchronizationDialogShowSynchronizationLogDialogCommand : ViewModelCommand<AzureRestApiSynchronizationDialogModel>
    {
        public override void Execute(AzureRestApiSynchronizationDialogModel contextViewModel, object contextView)
        {
            // The log model is read from the context model rather than queried from a service, so
            // the dialog shows that instance's current contents.
            ImportLogDialogModel synchronizationLogDialog = contextViewModel.SynchronizationLogDialog;
            ViewService.ShowDialog(synchronizationLogDialog, contextView);
        }
    }
}
