/*
 * Deletes an AI assistant command view after a confirmation prompt. Deletion is allowed only when
 * the base command permits it and an active project with an id and write access exists. The
 * caption and question are localized, with built-in English text used when the localized value is
 * unusable.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandPosition(600)]
    public class ConfigurableAiAssistantCommandViewDeleteCommand : DeleteViewCmd<ConfigurableAiAssistantCommandViewModel> {
        public override bool CanExecute(ConfigurableAiAssistantCommandViewModel contextViewModel) {
            var activeProject = WorkspaceService.GetActiveProject();
            // No active project, or one without an EntityId, counts as read-only and disables
            // deletion.
            var activeProjectIsReadOnly = activeProject?.EntityId == null || !activeProject.EntityId.HasWriteAccessKind();
            return base.CanExecute(contextViewModel) && !activeProjectIsReadOnly;
        }
        protected override string GetConfirmCaption(ConfigurableAiAssistantCommandViewModel contextViewModel, object contextView) {
            return GetLocalizedMessage("ConfigurableAiAssistantCommandViewDeleteCommand_ConfirmCaption",
                "Delete Ai Assistant Command");
        }

        protected override string GetConfirmQuestion(ConfigurableAiAssistantCommandViewModel contextViewModel, object contextView) {
            return string.Format(GetLocalizedMessage("ConfigurableAiAssistantCommandViewDeleteCommand_ConfirmQuestion",
                "Are you sure you want to delete the command '{0}'?"), contextViewModel.Name);
        }

        private static string GetLocalizedMessage(string localizationKey, string localizationFallback) {
            var localization = LocalizationService.Localize(localizationKey);
            if (!localization.StartsWith("@")) {
                return localization;
            }

            return localizationFallback;
        }
    }
}
