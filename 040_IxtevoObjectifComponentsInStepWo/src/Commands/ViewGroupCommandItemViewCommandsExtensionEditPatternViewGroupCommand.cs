/*
 * Edits a command item whatever its parent type. Execute copies the item into a dialog model,
 * forces validation and marks the dialog read-only when the copy lacks write access. After
 * confirmation it applies the changes with UpdateFromDialog and then passes the item to
 * ViewModelService.UpdateViewModel. CanExecute checks only the context type.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ViewGroupCommandItemViewCommandsExtensionEditPatternViewGroupCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupCommandItemViewModel;
            if (itemViewModel is null)
            {
                return;
            }

            ViewGroupCommandItemViewModel dialogModel = ViewGroupCommandItemViewModel.InitDialogFromViewGroupCommandItem(itemViewModel);
            dialogModel.ValidateReferencedElement = true;
            dialogModel.ForceValidation();
            // Read-only mode comes from the copy's own access kind, with no admin or private-group
            // override here.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                return;
            }

            itemViewModel.UpdateFromDialog(dialogModel);
            // Unlike the navigation-bar edit command, this one also passes the changed item to
            // UpdateViewModel after the local update.
            ViewModelService.UpdateViewModel(itemViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel is ViewGroupCommandItemViewModel;
        }
    }
}
