/*
 * Saves the REST API configuration dialog and then closes it. BeginExecute runs Execute as a task
 * and hands any exceptions it throws to ErrorProvider. Execute asks for confirmation when the
 * synchronization setup is flagged invalid. It then inserts a new configuration or updates an
 * existing one, depending on whether the dialog model has an EntityId.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RestApiConfigurationDialogSaveCommand : ViewModelCommand<RestApiConfigurationDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
        {
            // A declined confirmation returns before anything is saved or closed, so the dialog
            // stays open with its edits.
            if (contextViewModel.SynchronizationConfigurationIsInValid)
            {
                if (!ViewModelService.ViewService.Confirm(
                    LocalizationService.Localize("RestApiConfigurationDialog_ConfirmQuestion_NoPropertyMapping"),
                    LocalizationService.Localize("RestApiConfigurationDialog_ConfirmCaption_NoPropertyMapping")))
                {
                    return;
                }
            }
            // Reached only when the save goes ahead, so a cancelled save leaves the instance where
            // it was.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // No EntityId means the configuration was never stored, so it is inserted under
            // ParentViewModel into "RestApiConfigurations". Otherwise the existing entity is
            // updated.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<RestApiConfigurationViewModel>(
                    contextViewModel.ParentViewModel, contextViewModel, "RestApiConfigurations");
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
            // The cast happens inside the task, so passing another model type faults the task, and
            // the continuation reports the error.
            var asyncTask = Task.Factory.StartNew(() => { Execute((RestApiConfigurationDialogModel)contextViewModel, contextView); });
            asyncTask.ContinueWith(
                t =>
                    {
                        // IsWorking is reset whether or not the task faulted.
                        if (asyncTask.IsFaulted && asyncTask.Exception != null)
                        {
                            foreach (var error in asyncTask.Exception.InnerExceptions)
                            {
                                ErrorProvider.Instance.AddError(error);
                            }
                        }

                        IsWorking = false;
                    });
        }
    }
}
