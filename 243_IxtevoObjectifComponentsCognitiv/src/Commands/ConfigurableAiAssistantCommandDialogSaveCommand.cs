/*
 * Saves the AI assistant command dialog. BeginExecute sets IsWorking, runs Execute on a background
 * task and adds a continuation that reports any faults to the ErrorProvider and clears IsWorking.
 * Execute removes the dialog model from the factory. It then inserts the model under the parent's
 * "AdditionalChildren" when it has no EntityId, or updates it otherwise. Finally it clears the
 * dirty flag and closes the view.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandPosition(1100)]
    [CommandRequiredAccessRight]
    public class ConfigurableAiAssistantCommandDialogSaveCommand : ViewModelCommand<ConfigurableAiAssistantCommandDialogModel>, IAsyncViewModelCommand {
        public override void Execute(ConfigurableAiAssistantCommandDialogModel contextViewModel, object contextView) {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null EntityId means the dialog holds a command not yet stored, so it is inserted
            // rather than updated.
            if (contextViewModel.EntityId == null) {
                ViewModelService.InsertViewModelAndQueryResult<ConfigurableAiAssistantCommandViewModel>(
                    contextViewModel.ParentViewModel, contextViewModel, "AdditionalChildren");
            } else {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((ConfigurableAiAssistantCommandDialogModel) contextViewModel, contextView));
            
            // The continuation runs whether Execute succeeded or threw, so IsWorking is cleared
            // even when an exception skips the reset inside Execute.
            task.ContinueWith((a) => {
                if (task.IsFaulted && task.Exception != null) {
                    foreach (var ex in task.Exception.InnerExceptions) {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });   
        }
    }
}
