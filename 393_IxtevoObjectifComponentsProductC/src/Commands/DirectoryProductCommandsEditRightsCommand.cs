/*
 * Administrative command for DirectoryProduct entities that edits access rights through an
 * ElementAccessRightDialogModel, built on GenericUpdateViewWithDialogCmd. Its async choice and
 * execution only forward to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(1700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    public class DirectoryProductCommandsEditRightsCommand : GenericUpdateViewWithDialogCmd<ElementAccessRightDialogModel>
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
            // Availability depends only on the current user being an administrator in the current
            // context, not on the context view model.
            return WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visibility mirrors CanExecute, so non-administrators do not see the command at all
            // rather than seeing it disabled.
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand
        {
            get { return true; }
        }
    }
}
