/*
 * Saves the KPI item edited in a dialog through DashBoardItemSaveService and gives the returned
 * query bundle to DashboardQueryBundleSemaphoreProxy to load on the parent dashboard window. It
 * then clears the dirty flag and closes the dialog. BeginExecute runs Execute on a worker task,
 * and a continuation sends any exceptions to ErrorProvider and resets IsWorking.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardItemKPIDialogSaveCommand : ViewModelCommand<DashBoardItemKPIDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(DashBoardItemKPIDialogModel contextViewModel, object contextView)
        {
            // Unlike the chart save command, the parent is checked before saving, so nothing is
            // stored when the dialog has no dashboard window as its parent.
            DashBoardWindowModel currentDashboard = contextViewModel.ParentViewModel as DashBoardWindowModel;

            // On this path the dialog stays open and IsDirty keeps its value.
            if (currentDashboard == null)
                return;

            DashBoardQueryBundleViewModel queryBundle = DashBoardItemSaveService.SaveItem(contextViewModel);
            // The one bundle goes in a one-element array because the proxy takes a collection.
            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] { queryBundle }, currentDashboard);
            
            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Marked busy before the worker task starts, so the busy state spans the whole Execute
            // call.
            IsWorking = true;

            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((DashBoardItemKPIDialogModel)contextViewModel, contextView);
            });

            // The continuation runs after success, fault or the early return. It reports each
            // inner exception of the aggregate and then always resets IsWorking.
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
