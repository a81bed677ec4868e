/*
 * Opens a dashboard chart item in a DashBoardItemChartDialogModel through UpdateViewWithDialogCmd.
 * Only Read access is needed to run it, so SetupDialog makes the dialog read-only for users
 * without write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardItemChartViewEditCommand : UpdateViewWithDialogCmd<DashBoardItemChartViewModel, DashBoardItemChartDialogModel>
    {
        protected override bool GetExecuteAsync(DashBoardItemChartViewModel contextViewModel, DashBoardItemChartDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(DashBoardItemChartViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(DashBoardItemChartViewModel contextViewModel, DashBoardItemChartDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Users with read access only can still open the dialog, but they cannot edit it;
            // saving needs Write access.
            if(!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }

            // The dialog gets the chart's parent, not the chart itself, because the save command
            // returns early unless the dialog's parent is a DashBoardWindowModel.
            dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
        }
    }
}
