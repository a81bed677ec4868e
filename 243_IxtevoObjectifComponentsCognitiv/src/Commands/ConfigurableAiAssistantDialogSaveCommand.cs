/*
 * Saves the AI assistant dialog. Execute inserts or updates depending on whether the dialog model
 * already has an EntityId, then clears the dirty flag and closes the view. BeginExecute runs
 * Execute on a background task, sets IsWorking for the duration of the run and passes any fault to
 * ErrorProvider.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Saves a ConfigurableAiAssistantDialogModel
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ConfigurableAiAssistantDialogSaveCommand : ViewModelCommand<ConfigurableAiAssistantDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ConfigurableAiAssistantDialogModel contextViewModel, object contextView)
        {
            // A null EntityId marks an assistant that has not been stored yet, so it is inserted.
            // Otherwise the existing record is updated.
            if (contextViewModel.EntityId == null)
            {
                InsertConfigurableAiAssistant(contextViewModel);
            }
            else
            {
                UpdateConfigurableAiAssistant(contextViewModel);
            }

            // This is reached only after the insert or update returns. If either one throws, the
            // dirty flag stays set and the view stays open.
            contextViewModel.IsDirty = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertConfigurableAiAssistant(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            // The value returned by the insert call is not used here.
            ViewModelService.InsertViewModelAndQueryResult<ConfigurableAiAssistantViewModel>(contextViewModel);
        }

        private void UpdateConfigurableAiAssistant(ConfigurableAiAssistantDialogModel contextViewModel)
        {
            ViewModelService.UpdateViewModel(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            // Execute runs off the calling thread, so its exceptions surface only through the
            // continuation below.
            Task task = Task.Factory.StartNew(() => Execute((ConfigurableAiAssistantDialogModel)contextViewModel, contextView));

            // The continuation runs whether the task faulted or not, so IsWorking is reset on
            // success and on failure.
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    // Show errors, because async exceptions are delayed and would otherwise just swallowed
                    foreach (var error in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(error);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
