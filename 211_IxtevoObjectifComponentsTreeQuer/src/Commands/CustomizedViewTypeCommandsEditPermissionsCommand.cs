/*
 * Permissions command for CustomizedViewType entities; it opens an ElementAccessRightDialogModel
 * through the generic update-with-dialog base at position 600. Whether it is available rests only
 * on WorkspaceService.CurrentUserIsAdminInContext. CanExecute returns that value, IsVisible reuses
 * CanExecute, and the command marks itself as administrative.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
    public class CustomizedViewTypeCommandsEditPermissionsCommand : GenericUpdateViewWithDialogCmd<ElementAccessRightDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementAccessRightDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return WorkspaceService.CurrentUserIsAdminInContext();
        }

        /// <summary>
        /// Visibility follows CanExecute, so for a non-admin user the command is hidden rather than
        /// shown disabled.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }
    }
}
