/*
 * Offers an admin-only command on activity entities that opens the element access-rights dialog,
 * using the generic update-with-dialog flow from its base class. It is shown only when it can run:
 * the current user must be an admin in the current context and no organization may be active.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// The attribute binds the command to activity entities by full type name, so a wrong string
    /// leaves the command unbound without a compile error.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]
    [CommandPosition(2900)]
    public class ActivityCommandsEditRightsCommand : GenericUpdateViewWithDialogCmd<ElementAccessRightDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementAccessRightDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// All three conditions must hold: the base check, admin rights in the current workspace
        /// context, and no active organization. If an organization is selected, the command is
        /// disabled even for admins.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && WorkspaceService.CurrentUserIsAdminInContext() && WorkspaceService.GetActiveOrganization() == null;
        }

        /// <summary>
        /// Visibility follows executability, so users who may not run the command never see it.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        /// <summary>
        /// Always true, which marks this command as administrative for the framework.
        /// </summary>
        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }

        }
    }
}
