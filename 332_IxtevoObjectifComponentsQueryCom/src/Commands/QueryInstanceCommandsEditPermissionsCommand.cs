/*
 * Gives administrators a command on query instances for editing element access rights through
 * ElementAccessRightDialogModel. The dialog handling is done by GenericUpdateViewWithDialogCmd.
 * The GetExecuteAsync and Execute overrides only forward to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")]
    public class QueryInstanceCommandsEditPermissionsCommand : GenericUpdateViewWithDialogCmd<ElementAccessRightDialogModel>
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
            // The answer depends only on whether the current user is an admin in the workspace
            // context; the context view model is ignored.
            return WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The command is hidden whenever it cannot execute, so non-admins never see it.
            return CanExecute(contextViewModel);
        }

        public override bool IsAdministrativeCommand { get { return true; } }
    }
}
