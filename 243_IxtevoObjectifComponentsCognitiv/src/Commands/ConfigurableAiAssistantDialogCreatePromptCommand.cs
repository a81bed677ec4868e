/*
 * Adds a new prompt to an AI assistant dialog.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandRequiredAccessRight]
    [CommandPosition(2800)]
    public class ConfigurableAiAssistantDialogCreatePromptCommand : ViewModelCommand<ConfigurableAiAssistantDialogModel> {
        public override void Execute(ConfigurableAiAssistantDialogModel contextViewModel, object contextView) {
            contextViewModel.CreatePrompt();
        }

        public override bool CanExecute(ConfigurableAiAssistantDialogModel contextViewModel) {
            // A null context makes the command unavailable instead of throwing, and a read-only
            // dialog also blocks it.
            return contextViewModel != null && !contextViewModel.IsReadOnly;
        }
    }
}
