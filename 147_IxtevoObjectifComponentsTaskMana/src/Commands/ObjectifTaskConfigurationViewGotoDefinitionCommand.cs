/*
 * Jumps from a task configuration to the task list of the project or organization that owns it,
 * with that configuration preselected. If the owner is not in the current session context, its
 * workspace is opened first. If that fails, any error message is reported and the command stops.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ObjectifTaskConfigurationViewGotoDefinitionCommand : ViewModelCommand<ObjectifTaskConfigurationViewModel>
    {
        public override void Execute(ObjectifTaskConfigurationViewModel contextViewModel, object? contextView)
        {
            if (contextViewModel == null)
            {
                return;
            }
            
            // ProjectId wins over OrganizationId. When both are null, nothing happens.
            var entityId = contextViewModel.ProjectId ?? contextViewModel.OrganizationId;
            if (entityId == null)
            {
                return;
            }

            // This stays the active context when the entity is already in the session. Otherwise
            // the out parameter of TryOpenContextWorkspace replaces it.
            ViewModel contextMenu = WorkspaceService.GetActiveContext();

            // find entity in current context
            if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(entityId, false) &&
                !WorkspaceService.TryOpenContextWorkspace(entityId.ContextKind, entityId.ContextId, out contextMenu, out string errorMessage))
            {
                // A failed open with a blank message ends the command silently.
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    ErrorProvider.Instance.AddError(new Exception(errorMessage));
                }
                return;
            }
            
            if (contextMenu == null)
            {
                return;
            }

            // The same ProjectId check as above decides between the project and organization task
            // commands, so the target list matches entityId.
            if (contextViewModel.ProjectId != null)
            {
                new ProjectSettingsMenuCommandsShowTasksCommand() { PreSelectedItemId = contextViewModel.EntityId }.Execute(contextMenu, contextView);
            }
            else
            {
                new OrganizationSettingsMenuCommandsShowTasksCommand() { PreSelectedItemId = contextViewModel.EntityId }.Execute(contextMenu, contextView);
            }
        }
    }
}
