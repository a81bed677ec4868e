/*
 * Returns from the export mapping view to the element selection view of the same export dialog. It
 * hands the current file export data back and marks that the user navigated back.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReqIfExportDialogMappingViewNavigateBackCommand : ProceedToNextViewCmd<ReqIfExportDialogMappingViewModel, ReqIfExportDialogSelectElementsViewModel>
    {
        public override void Execute(ReqIfExportDialogMappingViewModel contextViewModel, object contextView)
        {
            ReqIfExportDialogModel exportDialogModel = (ReqIfExportDialogModel)contextViewModel.ParentViewModel;
            // The selection view gets the same data view instance, so the export settings carry
            // over.
            exportDialogModel.SelectElementsView.ReqIfFileExportDataView = contextViewModel.ReqIfFileExportDataView;
            exportDialogModel.SelectElementsView.HasNavigatedBack = true;
            exportDialogModel.ShowSelectElementsView(null);
        }

        /// <summary>
        /// Once an export has succeeded, IsExportFinished blocks going back.
        /// </summary>
        public override bool CanExecute(ReqIfExportDialogMappingViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && !contextViewModel.IsExportFinished;
        }
    }
}
