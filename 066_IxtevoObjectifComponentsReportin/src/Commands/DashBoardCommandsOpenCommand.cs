/*
 * Opens a DashBoard in a document pane and starts loading its data. Execute resolves the window
 * model, marks every KPI and chart item as Loading, shows the window through the UI dispatcher,
 * and starts the bundle load. BeginExecute runs Execute on a background task while IsWorking is
 * true. It sends any exception from that task to the ErrorProvider, so failures appear as messages
 * instead of being lost.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using System.Collections.Concurrent;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// This ViewModelCommand implements the DashBoardCommandsOpenCommand.
    /// </summary>
    [DefaultCommand]
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DashBoardCommandsOpenCommand : GenericProceedToNextViewCmd<DashBoardWindowModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc/>
        #region Body

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {            
            // The returned model already has all its items in the Loading state.
            var vmToProceed = QueryViewModelToProceed(contextViewModel);

            // Showing is dispatched and not awaited, so bundle loading below may start before the
            // pane is open.
            ShowView(vmToProceed);
            
            // A null argument is passed to PackBundles, and the bundles go to the proxy together
            // with the model that displays them.
            var bundlePacker = new DashBoardBundlePacker(vmToProceed);
            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(bundlePacker.PackBundles(null), vmToProceed);
        }

        protected override void ShowView(ReportingViewModels.DashBoardWindowModel viewModelToShow)
        {
            // you need to dispatch, because it will throw exception when opening a windows from a working thread.
            if (viewModelToShow != null)
            {
                // The null check happens before dispatching, so a missing model queues no UI work.
                ViewModelService.ViewService.Dispatch(new Action(() => { WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow); }));
            }
        }

        public override DashBoardWindowModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The base command resolves which dashboard window model belongs to the context.
            DashBoardWindowModel vm = base.QueryViewModelToProceed(contextViewModel);

            // Every KPI item starts as Loading, so the view shows a loading state until its bundle
            // arrives.
            foreach (var viewModelDashBoardKPI in vm.DashBoardKPIs)
            {
                viewModelDashBoardKPI.ItemStatus =
                    Enumeration.DashBoardItemStatus.Loading;
            }
            // Charts get the same initial Loading status as the KPIs.
            foreach (var viewModelDashBoardChart in vm.DashBoardCharts)
            {
                viewModelDashBoardChart.ItemStatus =
                    Enumeration.DashBoardItemStatus.Loading;
            }

            return vm;
        }

        /// <inheritdoc/>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts, so the command reports busy for the whole background
            // run.
            IsWorking = true;
            // Execute runs on a thread-pool thread, which is why ShowView has to dispatch.
            var task = System.Threading.Tasks.Task.Factory.StartNew(() => { Execute(contextViewModel, contextView); });
            task.ContinueWith(a => 
                {
                    // A faulted task carries an AggregateException; each inner exception is
                    // reported separately.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var exception in task.Exception.InnerExceptions)
                        {
                            // will show error message in the from view to show message boxes
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    // Reset in the continuation whether the task faulted or completed.
                    IsWorking = false;
                });
        }
        #endregion
    }    
}
