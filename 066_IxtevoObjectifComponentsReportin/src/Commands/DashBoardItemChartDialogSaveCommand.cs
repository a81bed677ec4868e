/*
 * Saves the chart item edited in a dialog through DashBoardItemSaveService, gives the returned
 * query bundle to DashboardQueryBundleSemaphoreProxy to load on the parent dashboard window, then
 * clears the dirty flag and closes the dialog. BeginExecute runs Execute on a worker task, and a
 * continuation sends any exceptions to ErrorProvider and resets IsWorking.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardItemChartDialogSaveCommand : ViewModelCommand<DashBoardItemChartDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            // The save runs before the parent is checked, so the item is stored even when the
            // dialog's parent is not a DashBoardWindowModel.
            DashBoardQueryBundleViewModel queryBundle = DashBoardItemSaveService.SaveItem(contextViewModel);
            DashBoardWindowModel currentDashboard = contextViewModel.ParentViewModel as DashBoardWindowModel;

            // Without a dashboard window there is nowhere to load the bundle, so the dialog stays
            // open and IsDirty keeps its value.
            if (currentDashboard == null)
                return;

            // The single bundle is wrapped in a one-element array because the proxy takes a
            // collection of bundles.
            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] { queryBundle }, currentDashboard);

            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts, so the command reports busy for the whole time Execute
            // runs off the calling thread.
            IsWorking = true;

            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((DashBoardItemChartDialogModel)contextViewModel, contextView);
            });

            // The continuation runs whether or not the task faulted; it reports every inner
            // exception and resets IsWorking, which also covers the early return in Execute.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
