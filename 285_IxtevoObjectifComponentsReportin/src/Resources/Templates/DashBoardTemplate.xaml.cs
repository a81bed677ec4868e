/*
 * Event handlers behind the dashboard resource template. The refresh button reads the
 * DashBoardWindowModel from its DataContext. DashBoardBundlePacker then groups the Desynchronized
 * items into bundles, which DashboardQueryBundleSemaphoreProxy loads asynchronously. Other
 * handlers copy a pop-out button's DataContext into its pop-out content and scroll the pane while
 * something is dragged near its top or bottom edge. When a dashboard becomes the grid's
 * DataContext, a backstage dashboard is switched to read-only and the pane scrolls to the top. The
 * drag handler keeps its timing in a field of the dictionary object, not of any one scroll viewer.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using EMode = Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration.DashBoardItemStatus;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Resources.Templates
{
    public partial class DashBoardTemplate : ResourceDictionary
    {
        /// <summary>
        /// Invokes individually the refreshing of all desynchronized items.
        /// </summary>
        private void RefreshDesynchronizedItemsOnClick(object sender, RoutedEventArgs e)
        {
            if (sender is not FrameworkElement fe)
            {
                return;
            }
            if (fe.DataContext is not DashBoardWindowModel dashboard)
            {
                return;
            }
            RefreshDesynchronizedItems(dashboard);
        }

        /// <summary>
        /// Invokes individually the refreshing of all desynchronized items.
        /// </summary>
        private static void RefreshDesynchronizedItems(DashBoardWindowModel dashboard)
        {
            DashBoardBundlePacker packer = new DashBoardBundlePacker(dashboard);
            // Only items whose ItemStatus is Desynchronized are packed, so up-to-date and
            // read-only items are not reloaded.
            var bundlesToProcess = packer.PackBundles(item => item.ItemStatus == EMode.Desynchronized);
            // With no desynchronized items nothing is started, so a click on an up-to-date
            // dashboard does nothing.
            if (!bundlesToProcess.Any())
            {
                return;
            }
            // Nothing here waits on the load, so the click handler returns at once and the items
            // update when their bundles finish.
            DashboardQueryBundleSemaphoreProxy.InvokeLoadingBundlesAsync(bundlesToProcess, dashboard);
        }

        private void AddItemCommandsPopOutButton_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not PopOutButton popOutButton)
            {
                return;
            }
            if (popOutButton.PopOutContent is not FrameworkElement popOutContent)
            {
                return;
            }
            // The copy is made once on Loaded, so a later DataContext change on the button is not
            // passed on to the pop-out content.
            popOutContent.DataContext = popOutButton.DataContext;
        }

        /// <summary>
        /// Reset on every drag-over event without Ctrl held, so with Ctrl held it keeps the moment
        /// of the last plain drag-over and elapsed time keeps growing. Before any plain drag-over
        /// it holds default(DateTime), so Ctrl-scrolling starts at the maximum page count.
        /// </summary>
        private DateTime _dragStarted;
        private void PaneScrollViewer_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (sender is not ScrollViewer scrollViewer)
            {
                return;
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                _dragStarted = DateTime.UtcNow;
            }

            Point position = e.GetPosition(scrollViewer);

            // The elapsed time sets how many pages one Ctrl-scroll step moves. For example, 3 s
            // gives 1 page, 7 s gives 2 and 12 s gives 3. Exactly 5 s or 10 s stays in the lower
            // band because the comparisons are strict.
            TimeSpan timeElapsed = DateTime.UtcNow - _dragStarted;
            const int maxScrollPage = 3;
            int scrollPageCount = 1;
            if (timeElapsed > TimeSpan.FromSeconds(10))
            {
                scrollPageCount = maxScrollPage;
            }
            else if (timeElapsed > TimeSpan.FromSeconds(5))
            {
                scrollPageCount = 2;
            }

            // A 50-unit band at each edge triggers scrolling on every drag-over event, which keeps
            // firing while the pointer rests there. For example, with ActualHeight 400, Y below 50
            // scrolls up, Y above 350 scrolls down, and anything between does nothing.
            const int ScrollRegionHeight = 50;
            if (position.Y < ScrollRegionHeight)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    for (int i = 0; i < scrollPageCount; i++)
                    {
                        scrollViewer.PageUp();
                    }
                }
                else
                {
                    scrollViewer.LineUp();
                }
            }
            else if (position.Y > scrollViewer.ActualHeight - ScrollRegionHeight)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    for (int i = 0; i < scrollPageCount; i++)
                    {
                        scrollViewer.PageDown();
                    }
                }
                else
                {
                    scrollViewer.LineDown();
                }
            }
        }

        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not FrameworkElement frameworkElement)
            {
                return;
            }

            DashBoardWindowModel? dashboardWindowModel = frameworkElement.DataContext as DashBoardWindowModel;
            if (dashboardWindowModel is null)
            {
                return;
            }

            // Modify the default prepared calculate-bundles of the dashboard-model for the chart background tasks.
            if (dashboardWindowModel.IsBackstageContent)
            {
                // Item statuses are set to ReadOnly before InitializeCalculateBundles runs, so the
                // bundles are prepared with every KPI and chart already read-only.
                dashboardWindowModel.IsEditModeActivated = false;
                dashboardWindowModel.IsReadOnly = true;
                foreach (DashBoardItemKPIViewModel kpi in dashboardWindowModel.DashBoardKPIs)
                {
                    kpi.ItemStatus = EMode.ReadOnly;
                }
                foreach (DashBoardItemChartViewModel chart in dashboardWindowModel.DashBoardCharts)
                {
                    chart.ItemStatus = EMode.ReadOnly;
                }
                dashboardWindowModel.InitializeCalculateBundles();
                // IsReadOnly is assigned again after the call, so it ends true whatever
                // InitializeCalculateBundles did to it.
                dashboardWindowModel.IsReadOnly = true;
            }

            // The pane is found by name in the visual tree; if it is not found, the
            // null-conditional call skips scrolling. Otherwise a newly shown dashboard starts at
            // the top instead of at the previous scroll offset.
            ScrollViewer paneScrollViewer = UiHelper.FindVisualChildByName<ScrollViewer>(frameworkElement, "PaneScrollViewer");
            paneScrollViewer?.ScrollToTop();
        }
    }
}
