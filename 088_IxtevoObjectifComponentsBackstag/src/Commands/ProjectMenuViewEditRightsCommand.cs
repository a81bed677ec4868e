/*
 * Opens the access-rights dialog for a project from its menu, restricted to administrators, with a
 * display name derived from the base name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1000)]
    public class ProjectMenuViewEditRightsCommand : UpdateViewWithDialogCmd<ProjectMenuViewModel, ElementAccessRightDialogModel>
    {

        protected override bool GetExecuteAsync(ProjectMenuViewModel contextViewModel, ElementAccessRightDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ProjectMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Allowed when the active database user is a global administrator, or when the workspace
        /// reports the current user as administrator in the current context. A null
        /// ActiveDatabaseUser falls through to the context check.
        /// </summary>
        public override bool CanExecute(ProjectMenuViewModel contextViewModel)
        {
            return (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator) ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }

        /// <summary>
        /// The base name is passed through BuildCommandNameConsideringProjectStereoType to form the
        /// label shown in the menu.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
        
        public override bool IsAdministrativeCommand => true;
    }
}
