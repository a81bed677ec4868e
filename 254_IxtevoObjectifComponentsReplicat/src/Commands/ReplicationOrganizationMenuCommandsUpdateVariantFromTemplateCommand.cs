/*
 * Adds an organization settings menu command that hands the organization's update from template to
 * the variant service. It is enabled by write access on the context view model, a database
 * administrator or a context administrator, and a null context only fails the first check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationSettingsMenuViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ReplicationOrganizationMenuCommandsUpdateVariantFromTemplateCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            VariantService.UpdateOrganizationFromTemplate(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel is {HasWriteAccessKind: true} ||
                   ApplicationService.ActiveDatabaseUser is {IsAdministrator: true} ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
