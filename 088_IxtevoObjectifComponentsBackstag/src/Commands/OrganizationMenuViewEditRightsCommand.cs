/*
 * Opens the access-rights dialog for an organization from its menu, available only to
 * administrators.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800)]
    public class OrganizationMenuViewEditRightsCommand: UpdateViewWithDialogCmd<OrganizationMenuViewModel, ElementAccessRightDialogModel>
    {
        protected override bool GetExecuteAsync(OrganizationMenuViewModel contextViewModel, ElementAccessRightDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(OrganizationMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Allowed when the active database user is a global administrator, or when the workspace
        /// reports the current user as administrator in the current context. A null
        /// ActiveDatabaseUser falls through to the context check.
        /// </summary>
        public override bool CanExecute(OrganizationMenuViewModel contextViewModel)
        {
            return (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator) ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }
        /// <summary>
        /// Marks the command as administrative in addition to the CanExecute check.
        /// </summary>
        public override bool IsAdministrativeCommand => true;
    }
}
