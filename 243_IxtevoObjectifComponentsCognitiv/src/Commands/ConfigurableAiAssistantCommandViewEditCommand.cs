/*
 * Opens the edit dialog of an AI assistant command, requiring write access. The dialog is made
 * read-only when there is no active project with an id, or when that project lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class ConfigurableAiAssistantCommandViewEditCommand : UpdateViewWithDialogCmd<ConfigurableAiAssistantCommandViewModel, ConfigurableAiAssistantCommandDialogModel> {

        public override void Execute(ConfigurableAiAssistantCommandViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ConfigurableAiAssistantCommandViewModel contextViewModel, ConfigurableAiAssistantCommandDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            var activeProject = WorkspaceService.GetActiveProject();
            // This is the same project check the delete command uses, but here it only locks the
            // dialog instead of disabling the command.
            dialogModel.IsReadOnly = activeProject?.EntityId == null || !activeProject.EntityId.HasWriteAccessKind();
        }
    }
}
