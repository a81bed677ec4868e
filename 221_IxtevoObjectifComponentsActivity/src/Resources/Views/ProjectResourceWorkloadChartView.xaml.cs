/*
 * Keeps the chart's horizontal zoom and scroll in the view model's chart settings: each time the
 * chart window rectangle changes, its width and X position are copied into CurrentChartSettings.
 */
using System.Windows.Controls;
using Infragistics;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ProjectResourceWorkloadChartView : ContentControl
    {
        public ProjectResourceWorkloadChartView()
        {
            InitializeComponent();
            WorkloadChart.WindowRectChanged += WorkloadChart_WindowRectChanged;
        }

        private void WorkloadChart_WindowRectChanged(object sender, RectChangedEventArgs e)
        {
            var ChartViewModel = WorkloadChart.DataContext as ProjectResourceWorkloadChartViewModel;

            // Nothing is stored while no chart view model or settings are attached.
            if (ChartViewModel == null || ChartViewModel.CurrentChartSettings == null)
            {
                return;
            }

            ChartViewModel.CurrentChartSettings.WindowScaleHorizontal = e.NewRect.Width;
            ChartViewModel.CurrentChartSettings.WindowPositionHorizontal = e.NewRect.X;
        }
    }
}
