/*
 * Adds a project settings menu command that hands the update from template to the variant service.
 * Whether it is enabled depends on the kind of project in the active context: variants need a
 * project administrator, and other kinds accept a database or context administrator.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectSettingsMenuViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectSettingsMenuCommandsUpdateVariantFromTemplateCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            VariantService.UpdateFromTemplate(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // If the project kind of the active context can't be found, the command stays
            // disabled.
            if (!WorkspaceService.TryGetProjectKindOfActiveContext(out var projectKind))
            {
                return false;
            }

            // For variant projects only project administrator rights count, and the database
            // administrator check below is never reached.
            if (projectKind == ProjectKind.Variant)
            {
                return WorkspaceService.CurrentUserIsProjectAdminInContext();
            }

            if (ApplicationService.ActiveDatabaseUser is { IsAdministrator: true })
            {
                return true;
            }

            return WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
