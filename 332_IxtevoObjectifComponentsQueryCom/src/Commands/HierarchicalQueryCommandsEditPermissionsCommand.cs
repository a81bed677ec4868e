/*
 * Offers an access rights dialog for hierarchical queries at position 300. Unlike the sibling
 * commands, it declares no required access right attribute. Both enabling and showing the command
 * depend only on whether the current user is an administrator in the current context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    public class HierarchicalQueryCommandsEditPermissionsCommand : GenericUpdateViewWithDialogCmd<ElementAccessRightDialogModel>
    {
        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel, ElementAccessRightDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // Neither the base check nor the context view model is consulted. The result comes
            // solely from CurrentUserIsAdminInContext.
            bool currentUserIsAdminInContext =
                CoreComponent.CoreViewServices.WorkspaceService.CurrentUserIsAdminInContext();
            return currentUserIsAdminInContext;
        }

        public override bool IsVisible(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // Visibility mirrors availability, so non-administrators do not see the command at all
            // rather than seeing it disabled.
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand => true;
    }
}
