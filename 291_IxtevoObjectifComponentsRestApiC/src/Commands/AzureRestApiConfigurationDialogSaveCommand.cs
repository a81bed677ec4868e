/*
 * Saves the Azure REST API configuration dialog. A model with no entity id is inserted under its
 * parent's "RestApiConfigurations" collection, and the result is queried back as a
 * RestApiConfigurationViewModel. A model with an id is updated instead. Afterwards the dialog is
 * marked clean and closed. BeginExecute runs the same save on a background task.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class AzureRestApiConfigurationDialogSaveCommand : ViewModelCommand<AzureRestApiConfigurationDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(AzureRestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            // The dialog model is taken out of the view model factory before anything is
            // persisted, so this happens even when the insert or update below throws.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId marks a dialog opened for creation; one opened on an existing
            // configuration carries its id and takes the update path.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<RestApiConfigurationViewModel>(
                    contextViewModel.ParentViewModel,
                    contextViewModel,
                    "RestApiConfigurations");
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The cast happens inside the task, so a wrong model type becomes a task fault. Each
            // inner exception of a faulted task goes to ErrorProvider, and IsWorking is reset
            // however the task ends.
            var t = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((AzureRestApiConfigurationDialogModel)contextViewModel, contextView));
            t.ContinueWith((z) =>
            {
                if (t.IsFaulted && t.Exception != null)
                {
                    foreach (var e in t.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
