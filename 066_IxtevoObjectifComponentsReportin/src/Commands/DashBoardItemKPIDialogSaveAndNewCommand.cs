/*
 * Implements "save and new" for the KPI item dialog, following the same steps as the chart
 * version. DashBoardItemSaveService saves the current KPI and returns a new dialog, the dashboard
 * window model and the bundle to refresh. The window then swaps to the new dialog and focuses it,
 * and the bundle reloads into the dashboard. BeginExecute runs everything off the UI thread and
 * reports each failure.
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
    /// This ViewModelCommand implements the DashBoardItemKPIDialogSaveAndNewCommand.
    /// </summary>
    [CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DashBoardItemKPIDialogSaveAndNewCommand : ViewModelCommand<DashBoardItemKPIDialogModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc/>
        #region Body

        public DashBoardItemKPIDialogModel SaveDialogAndInitNew(DashBoardItemKPIDialogModel contextViewModel, out DashBoardWindowModel dashBoard, out DashBoardQueryBundleViewModel bundleToLoad)
        {
            // The same save service method as the chart command, called here with the KPI dialog
            // type.
            return DashBoardItemSaveService.SaveAndInitNewItem(contextViewModel, out dashBoard, out bundleToLoad);
        }

        /// <inheritdoc/>
        public override void Execute(DashBoardItemKPIDialogModel contextViewModel, object contextView)
        {
            DashBoardWindowModel viewModelToShowUpdatedBundles;
            DashBoardQueryBundleViewModel bundleToLoad;
            // The saved dialog stays the context view model; newDialog is the blank follow-up.
            var newDialog = SaveDialogAndInitNew(contextViewModel, out viewModelToShowUpdatedBundles, out bundleToLoad);
            // The static dialog data is carried over before the window is rebound.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialog);
            // Rebinding the existing window keeps its position and avoids opening another pane.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialog);
            WpfViewService.PaneService.FocusFirstElement(newDialog);
            // Wrapped in a one-element array because the proxy takes a collection of bundles.
            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(new[] { bundleToLoad }, viewModelToShowUpdatedBundles);

			// mint-1870: after new vm initialisation dialog is not dirty 
			ViewModelService.ViewService.AsyncDispatch(new Action(() => { contextViewModel.IsDirty = false; newDialog.IsDirty = false; }));
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // A context that is not a KPI dialog throws inside the task and ends up in the
            // ErrorProvider.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => { Execute((DashBoardItemKPIDialogModel)contextViewModel, contextView); });
            task.ContinueWith(a => 
                {
                    // The InnerExceptions are walked so that every failure is reported, not only
                    // the first.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var exception in task.Exception.InnerExceptions)
                        {
                            // will show error message in the from view to show message boxes
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    // IsWorking is reset here, after any errors have been reported.
                    IsWorking = false;
                });
        }
        #endregion
    }
}
