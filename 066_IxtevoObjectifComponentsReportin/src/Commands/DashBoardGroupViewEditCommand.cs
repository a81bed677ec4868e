/*
 * Opens the edit dialog for a dashboard group. QueryDialog gets the dialog from
 * DashBoardGroupDialogService and runs SetupDialog on it. SetupDialog applies the base setup,
 * makes the dialog read-only when write access is missing, marks it as an edit dialog and gives it
 * the group's parent view model.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardGroupViewEditCommand : UpdateViewWithDialogCmd<DashBoardGroupViewModel, DashBoardGroupDialogModel>
    {
        protected override bool GetExecuteAsync(DashBoardGroupViewModel contextViewModel, DashBoardGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override void SetupDialog(DashBoardGroupViewModel contextViewModel, DashBoardGroupDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // The command requires only Read access, so a user without write rights can still open
            // the dialog, but only in read-only form.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }

            dialogModel.IsEditDialog = true;

            // The dialog's parent is the group's own parent view model, not the group itself.
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }

        public override void Execute(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override DashBoardGroupDialogModel QueryDialog(DashBoardGroupViewModel contextViewModel)
        {
            DashBoardGroupDialogModel dialogModel = DashBoardGroupDialogService.InitEditDashBoardGroupDialog(contextViewModel);
            SetupDialog(contextViewModel, dialogModel);
            return dialogModel;
        }
    }
}
