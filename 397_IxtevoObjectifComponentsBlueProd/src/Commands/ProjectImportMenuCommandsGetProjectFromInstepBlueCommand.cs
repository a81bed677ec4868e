using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands
{
    /// <summary>
	/// Generated view model command class.
	/// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectImportMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    public class ProjectImportMenuCommandsGetProjectFromInstepBlueCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// Executes this command on a view model instance.
        /// </summary>
        /// <param name="contextViewModel">The view model instance on which to execute this command.</param>
        /// <param name="contextView">The view from which to execute this command.</param>
        public override void Execute(ViewModel contextViewModel,
                                     object contextView)
        {
            // The dialog model is queried for the same entity as the menu item that launched it,
            // with id 0.
            var blueProductImportDialogData = ViewModelService.QueryViewModel<BlueProductImportDialogModel>(contextViewModel.EntityId, 0, null);
            ViewModelService.ViewService.ShowDialog(blueProductImportDialogData, contextView);
        }

        /// <summary>
        /// Determines whether this command can execute on a view model instance.
        /// </summary>
        /// <param name="contextViewModel">The view model instance on which to test this command for execution.</param>
        /// <returns>true, if this command can execute; otherwise, false.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Any one of three grants is enough: write access on the context model, an
            // administrator as active database user, or an administrator in the current workspace
            // context. The null checks keep the first two conditions from throwing.
            return (contextViewModel != null && contextViewModel.HasWriteAccessKind)
                ||(ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator)
                || WorkspaceService.CurrentUserIsAdminInContext();
        }
    }
}
