/*
 * Toggles all prompts of an AI assistant dialog: if every prompt is expanded they all collapse,
 * otherwise they all expand.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandPosition(2900)]
    [CommandRequiredAccessRight]
    public class ConfigurableAiAssistantDialogExpandAllPromptsCommand : ViewModelCommand<ConfigurableAiAssistantDialogModel> {
        public override void Execute(ConfigurableAiAssistantDialogModel contextViewModel, object contextView) {
            // All is true for an empty list, so with no prompts the loop changes nothing; with one
            // collapsed prompt among expanded ones, every prompt expands.
            var areAllPromptsExpanded = contextViewModel.Prompts.All(cur => cur.IsPromptExpanded);

            ExpandOrCollapseAllPrompts(contextViewModel, !areAllPromptsExpanded);
        }

        private static void ExpandOrCollapseAllPrompts(
            ConfigurableAiAssistantDialogModel contextViewModel, bool isPromptExpanded) {
            foreach (var prompt in contextViewModel.Prompts) {
                prompt.IsPromptExpanded = isPromptExpanded;
            }
        }
    }
}
