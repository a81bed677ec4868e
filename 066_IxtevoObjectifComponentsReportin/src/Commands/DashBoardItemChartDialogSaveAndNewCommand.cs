/*
 * Implements "save and new" for the chart item dialog. The save service stores the current chart
 * and returns a fresh dialog. It also returns the dashboard window model and the one query bundle
 * to reload. The open window then switches over to the new dialog and focuses it, and the bundle
 * loads into the dashboard. BeginExecute runs this on a background task and reports any failure to
 * the ErrorProvider.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// This ViewModelCommand implements the DashBoardItemChartDialogSaveAndNewCommand.
    /// </summary>
    [CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DashBoardItemChartDialogSaveAndNewCommand : ViewModelCommand<DashBoardItemChartDialogModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc/>
        #region Body

        public DashBoardItemChartDialogModel SaveDialogAndInitNew(DashBoardItemChartDialogModel contextViewModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
        {
            // Both out values are produced by the save service together with the new dialog; the
            // command itself decides nothing.
            return DashBoardItemSaveService.SaveAndInitNewItem(contextViewModel, out dashBoard, out bundleToLoad);
        }

        /// <inheritdoc/>
        public override void Execute(DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            DashBoardWindowModel viewModelToShowUpdatedBundles;
            DashBoardQueryBundleViewModel bundleToLoad;
            // The result is a new dialog instance, not a reset of contextViewModel.
            var newDialog = SaveDialogAndInitNew(contextViewModel, out viewModelToShowUpdatedBundles, out bundleToLoad);
			// Copies the static dialog data from the saved dialog into the new one before the
			// window shows it.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);
            // The same window is reused: only its data context is swapped, so no new pane is
            // opened.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            // Focus moves to the new dialog's first field, ready for the next entry.
            WpfViewService.PaneService.FocusFirstElement(newDialog);
			// Only the single bundle returned by the save is reloaded into the dashboard, not the
			// whole board.
			DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] { bundleToLoad }, viewModelToShowUpdatedBundles);

			// mint-1870: after new vm initialisation dialog is not dirty 
			ViewModelService.ViewService.AsyncDispatch(new Action(() => { contextViewModel.IsDirty = false; newDialog.IsDirty = false; }));
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The cast sits inside the task, so a ViewModel of another type faults the task and is
            // reported by the continuation.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => { Execute((DashBoardItemChartDialogModel)contextViewModel, contextView); });
            task.ContinueWith(a => 
                {
                    // Each inner exception of the faulted task is passed to the ErrorProvider.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var exception in task.Exception.InnerExceptions)
                        {
                            // will show error message in the from view to show message boxes
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    // Cleared once the task ends, whether it succeeded or failed.
                    IsWorking = false;
                });
        }
        #endregion
    }
}
