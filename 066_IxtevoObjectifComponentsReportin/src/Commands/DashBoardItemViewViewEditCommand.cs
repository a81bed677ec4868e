/*
 * Opens the edit dialog for a dashboard item view. SetupDialog runs the base setup, switches the
 * dialog to read-only when it lacks write access, and gives it the item view's parent view model.
 * Unlike the group edit command, it does not set IsEditDialog.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1000)]
    public class DashBoardItemViewViewEditCommand : UpdateViewWithDialogCmd<DashBoardItemViewViewModel, DashBoardItemViewDialogModel>
    {
        protected override bool GetExecuteAsync(DashBoardItemViewViewModel contextViewModel, DashBoardItemViewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(DashBoardItemViewViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(DashBoardItemViewViewModel contextViewModel, DashBoardItemViewDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Without write access the dialog still opens, but as read-only.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }

            // The parent is the item view's parent view model, not the item view itself.
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }
    }
}
