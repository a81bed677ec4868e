/*
 * Removes a command item from its navigation-bar dialog view group by asking the parent group to
 * drop it, with no confirmation prompt. CanExecute decides when the command is available. With no
 * active project, only the item's write access counts. Otherwise admin rights, delete access on
 * the item or a private group each allow it.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ViewGroupCommandItemViewCommandsExtensionRemoveCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupCommandItemViewModel;
            var viewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            // A wrong item type or another parent type makes Execute do nothing.
            if (itemViewModel != null && viewGroupViewModel != null)
            {
                viewGroupViewModel.RemoveItemFromChildViewGroupCommandItems(itemViewModel);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupCommandItemViewModel))
            {
                return false;
            }

            if (!(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel parentViewGroupViewModel))
            {
                return false;
            }

            // For example, with no active project, an admin in a private group who lacks write
            // access on the item still gets false.
            var activeProject = CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject();
            if (activeProject is null)
            {
                return contextViewModel.HasWriteAccessKind;
            }
            return parentViewGroupViewModel.IsAdmin || contextViewModel.HasDeleteAccessKind || parentViewGroupViewModel.IsPrivate;
        }
    }
}
