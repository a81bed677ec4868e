/*
 * Opens an edit dialog for an existing command item in a navigation-bar dialog view group and
 * writes the result back through UpdateFromDialog. InitDialog copies the item into a separate
 * dialog model. It sets read-only mode from the parent group's admin and private flags and the
 * item's write access. CanExecute requires a NavigationBarDialogViewGroupViewModel parent plus
 * admin rights, read access on the item or a private group, so a user with only read access can
 * still open the dialog in read-only mode.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ViewGroupCommandItemViewCommandsExtensionEditCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupCommandItemViewModel;
            if (itemViewModel is null)
            {
                return;
            }
            // fill the dialog with the needed members
            ViewGroupCommandItemViewModel dialogModel = InitDialog(itemViewModel);
            // Only a confirmed dialog reaches UpdateFromDialog; cancelling leaves the item
            // untouched.
            if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                return;
            }

            itemViewModel.UpdateFromDialog(dialogModel);
        }

        public ViewGroupCommandItemViewModel InitDialog(ViewGroupCommandItemViewModel viewGroupCommandItemViewModel)
        {
            var isAdmin = false;
            // Without such a parent, isAdmin stays false and the private check below falls back to
            // false, so only the item's write access can make the dialog editable.
            var parentViewGroupViewModel = viewGroupCommandItemViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (parentViewGroupViewModel != null)
            {
                isAdmin = parentViewGroupViewModel.IsAdmin;
            }

            ViewGroupCommandItemViewModel dialogModel = ViewGroupCommandItemViewModel.InitDialogFromViewGroupCommandItem(viewGroupCommandItemViewModel);
            // The dialog is read-only only when all three grants are missing. A non-admin without
            // write access in a public group gets true; any one grant gives false.
            dialogModel.IsReadOnly = !isAdmin && !viewGroupCommandItemViewModel.HasWriteAccessKind && !(parentViewGroupViewModel?.IsPrivate ?? false);
            return dialogModel;
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupCommandItemViewModel))
            {
                return false;
            }

            // Items under any other parent type are never offered this command.
            if (!(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel parentViewGroupViewModel))
            {
                return false;
            }

            return parentViewGroupViewModel.IsAdmin || contextViewModel.HasReadAccessKind || parentViewGroupViewModel.IsPrivate;
        }
    }
}
