/*
 * Saves a dashboard item dialog, queues a reload of the query bundle that the save returns, clears
 * the dirty flag and closes the dialog. BeginExecute runs this on a worker task, keeps IsWorking
 * true until the task finishes, and passes any exceptions to the error provider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardItemViewDialogSaveCommand : ViewModelCommand<DashBoardItemViewDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(DashBoardItemViewDialogModel contextViewModel, object contextView)
        {
            var loadingBundle = DashBoardItemSaveService.SaveItem(contextViewModel);
            var dashBoard = contextViewModel.ParentViewModel as DashBoardWindowModel;
            // If the dialog's parent is not a dashboard window, the method returns right after
            // saving, and the dialog stays open and dirty.
            if (dashBoard == null) return;

            // A null bundle means the save produced nothing to reload.
            if (loadingBundle != null)
                DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] {loadingBundle}, dashBoard);

            contextViewModel.IsDirty = false;

            // IsWorking is cleared before the view closes; the continuation in BeginExecute clears
            // it again once the task ends.
            this.IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((DashBoardItemViewDialogModel) contextViewModel, contextView);
            });

            // Each inner exception of a faulted task is reported separately, and the busy flag is
            // reset on both paths.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }
    }

}
