/*
 * Saves the item dialog, swaps a fresh dialog into the same window for the next item, and reloads
 * the affected query bundle on the dashboard. BeginExecute runs Execute on a worker task and keeps
 * IsWorking true until that task ends. Any exceptions from the task are passed to the error
 * provider rather than rethrown.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class DashBoardItemViewDialogSaveAndNewCommand : ViewModelCommand<DashBoardItemViewDialogModel>, IAsyncViewModelCommand
    {
        public DashBoardItemViewDialogModel SaveDialogAndInitNew(DashBoardItemViewDialogModel contextViewModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
        {
            // The save service returns the new dialog and supplies the dashboard and the bundle to
            // reload through the out parameters.
            return DashBoardItemSaveService.SaveAndInitNewItem(contextViewModel, out dashBoard, out bundleToLoad);
        }

        public override void Execute(DashBoardItemViewDialogModel contextViewModel, object contextView)
        {
            DashBoardWindowModel dashBoard;
            DashBoardQueryBundleViewModel bundleToLoad;
            var newDialog = this.SaveDialogAndInitNew(contextViewModel, out dashBoard, out bundleToLoad);

            // Static data is copied from the old dialog before the window is rebound to the new
            // one, so the copy is in place when the swap happens.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);

            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);

            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] {bundleToLoad}, dashBoard);
            // The old dialog's dirty flag is cleared through the view service's dispatcher rather
            // than set directly on the worker thread.
            ViewModelService.ViewService.AsyncDispatch(new System.Action(() => { contextViewModel.IsDirty = false; }));
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var beginExecute = Task.Factory.StartNew(() =>
            {
                this.Execute((DashBoardItemViewDialogModel) contextViewModel, contextView);
            });

            // Exceptions thrown in Execute surface only here, one error per inner exception of the
            // faulted task; IsWorking is cleared whether or not the task faulted.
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
