/*
 * Removes a single prompt from its parent AI assistant dialog. Both CanExecute and Execute refuse
 * when that dialog is read-only.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandPosition(300)]
    [CommandRequiredAccessRight]
    public class ConfigurableAiAssistantDialogPromptViewDeleteCommand : ViewModelCommand<ConfigurableAiAssistantDialogPromptViewModel> {
        public override void Execute(ConfigurableAiAssistantDialogPromptViewModel contextViewModel, object contextView) {
            if (contextViewModel?.ParentViewModel == null) {
                return;
            }

            // The read-only check is repeated here so the removal is refused even when Execute is
            // called without CanExecute.
            if (contextViewModel.ParentDialog.IsReadOnly) {
                return;
            }
            
            contextViewModel.ParentDialog.RemovePrompt(contextViewModel);
        }

        public override bool CanExecute(ConfigurableAiAssistantDialogPromptViewModel contextViewModel) {
            if (contextViewModel.ParentDialog == null) {
                return false;
            }
            
            return !contextViewModel.ParentDialog.IsReadOnly;
        }
    }
}
