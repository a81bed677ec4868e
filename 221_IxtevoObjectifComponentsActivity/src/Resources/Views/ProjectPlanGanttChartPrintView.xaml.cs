/*
 * Print and export view for a project-plan Gantt chart, implementing IViewExportInterceptor. When
 * the DataContext becomes an IProjectPlanView, it builds a ProjectPlanViewHandler around the grid.
 * It then copies the export settings' time range and hour width onto the grid, optionally loading
 * all child view models first. OnPostMeasurePreRender rezooms the grid to fit the target size.
 * BuildExportVisual passes each vertical and horizontal page index pair to the grid's
 * drawing-visual export.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using System.Windows.Controls;
using System.Windows.Media;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ProjectPlanGanttChartPrintView : ContentControl, IViewExportInterceptor
    {
        /// <summary>
        /// Replaced on each qualifying DataContext change; InitProjectPlanGanttChart uses it, so it
        /// must be set before that call.
        /// </summary>
        private ProjectPlanViewHandler _ganttChartViewHandler;

        public ProjectPlanGanttChartPrintView()
        {
            InitializeComponent();
        }
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var view = sender as FrameworkElement;
            if (view == null)
            {
                return;
            }

            var projectPlanViewModel = view.DataContext as IProjectPlanView;
            // Both the view model and the named grid must exist; otherwise the previous handler
            // stays and no settings are applied.
            if (projectPlanViewModel != null && ganttChartDataGrid != null)
            {
                _ganttChartViewHandler = new ProjectPlanViewHandler(view, ganttChartDataGrid, projectPlanViewModel);
                InitProjectPlanGanttChart(projectPlanViewModel);
            }
        }
        private void InitProjectPlanGanttChart(IProjectPlanView dataContext)
        {
            // A missing range end is set relative to now: 30 days back for the start and 60 days
            // ahead for the finish, a 90-day window.
            ganttChartDataGrid.TimelinePageStart = dataContext.GanttViewExportSettings.FurtherSettings.SelectedTimeRangeStart.GetValueOrDefault(DateTime.Now - TimeSpan.FromDays(30));
            ganttChartDataGrid.TimelinePageFinish = dataContext.GanttViewExportSettings.FurtherSettings.SelectedTimeRangeEnd.GetValueOrDefault(DateTime.Now + TimeSpan.FromDays(60));
            ganttChartDataGrid.HourWidth = dataContext.GanttViewExportSettings.FurtherSettings.HourWidth;
            // InitialHourWidth is kept equal to the configured HourWidth.
            ganttChartDataGrid.InitialHourWidth = dataContext.GanttViewExportSettings.FurtherSettings.HourWidth;
            if (dataContext.GanttViewExportSettings.ExpandAllActivities)
            {
                try
                {
                    // Loads child view models to unlimited depth (int.MaxValue); any exception is
                    // caught and ignored, and expansion below still runs on whatever was loaded.
                    ViewModelService.LoadChildViewModels(dataContext.AsViewModel, int.MaxValue, false);
                }
                catch
                {
                }
            }
            // Runs whether or not the deep load happened, expanding only activities already
            // loaded.
            _ganttChartViewHandler.ExpandAllLoadedActivities();
        }
        public Visual BuildExportVisual(Size targetSize, int verticalPageIndex, int horzontalPageIndex)
        {
            return ganttChartDataGrid.GetExportDrawingVisual(targetSize, verticalPageIndex, horzontalPageIndex);
        }

        public void OnPostMeasurePreRender(Size targetSize, bool alwaysUpdateHourWidth)
        {
            SetGanttChartHourWidthToFitSize(targetSize, alwaysUpdateHourWidth);
        }
        private void SetGanttChartHourWidthToFitSize(Size targetSize, bool alwaysUpdateHourWidth)
        {
            // A zero width or height gives nothing to fit, so the grid keeps its current zoom.
            if (targetSize.Width.Equals(0.0) || targetSize.Height.Equals(0.0))
            {
                return;
            }
            // Despite its name this is the smaller of the page height and the grid's desired
            // height. The next line divides width times desired height by it. Example: width 800,
            // page height 600 and desired height 1200 give min 600, so 800*1200/600 = 1600. A
            // desired height of 400 gives 800*400/400 = 800, the page width.
            var gridHeightToWidthRatio = Math.Min(targetSize.Height, ganttChartDataGrid.DesiredSize.Height);
            var desiredGridHeight = (targetSize.Width * ganttChartDataGrid.DesiredSize.Height) / gridHeightToWidthRatio;
            // NaN comes from a desired height of 0 (0/0); 1 is used instead.
            if (Double.IsNaN(desiredGridHeight)) desiredGridHeight = 1;
            ganttChartDataGrid.AdjustZoomToFitTimeRange(ganttChartDataGrid.TimelinePageStart, ganttChartDataGrid.TimelinePageFinish, desiredGridHeight, false, false, -1, alwaysUpdateHourWidth);
            // Records the fitted zoom and minor scale as the grid's initial values.
            ganttChartDataGrid.InitialHourWidth = ganttChartDataGrid.HourWidth;
            ganttChartDataGrid.InitialScaleType = ganttChartDataGrid.CurrentMinorScaleType;
        }
    }
}
