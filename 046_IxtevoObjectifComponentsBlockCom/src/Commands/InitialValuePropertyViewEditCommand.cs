/*
 * Opens an initial-values dialog for an initial value property and picks the dialog type from the
 * parent view model. A part parent gets the part-property dialog; a reference-property parent gets
 * the reference-property dialog. The dialog is read-only when the user lacks write access or when
 * it is a revision view model. An accepted dialog is written back through
 * UpdateViewModelAndQueryResult.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [CommandPosition(800)]
    public class InitialValuePropertyViewEditCommand
        : ViewModelCommand<InitialValuePropertyViewModel>
    {
        public override void Execute(InitialValuePropertyViewModel contextViewModel, object contextView)
        {
            ViewModel dialog = null;

            if (contextViewModel.ParentViewModel is PartNodePartViewModel)
            {
                var dialogModel = ViewModelService.QueryViewModel<PartPropertyInitialValuesDialogModel>(
                    contextViewModel.ParentViewModel);
                if (contextViewModel != null)
                {
                    // Either condition is enough. For example, a user with write access who opens
                    // a revision view model still gets a read-only dialog.
                    dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind || dialogModel.IsRevisionViewModel;
                }
                dialog = dialogModel;
            }
            else if (contextViewModel.ParentViewModel is ReferenceNodeReferencePropertyViewModel)
            {
                var dialogModel = ViewModelService.QueryViewModel<ReferencePropertyInitialValuesDialogModel>(
                   contextViewModel.ParentViewModel);
                if (contextViewModel != null)
                {
                    dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind || dialogModel.IsRevisionViewModel;
                }
                dialog = dialogModel;
            }
            else
            {
                // Any other parent type ends the command without showing a dialog.
                return;
            }

            // Only an accepted dialog updates the model; cancelling changes nothing.
            if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
            {
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialog);
            }
        }
    }
}
