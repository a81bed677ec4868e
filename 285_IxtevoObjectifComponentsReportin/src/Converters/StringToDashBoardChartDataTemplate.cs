/*
 * Maps a dashboard item's full type-name string to a DataTemplate resource key. It then looks that
 * key up in the application's resources. An unknown name, a non-string value or a missing resource
 * falls back to a new empty DataTemplate. The converter therefore never returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Media3D;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Converters
{
    public class StringToDashBoardChartDataTemplate : IValueConverter
    {
        public static StringToDashBoardChartDataTemplate Instance = new StringToDashBoardChartDataTemplate();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DataTemplate dataTemplate = null;

            if (value is string chartType)
            {
                // Names must match exactly, including case; any other string maps to the empty key
                // and skips the lookup.
                var dataTemplateKey = chartType switch
                {
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueChartItem" => "EarnedValueTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.BurnDownChartItem" => "BurnDownTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.WorkloadPerStateChartItem" => "WorkloadPerStateTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EstimatedCompletionChartItem" => "EstimatedCompletionTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.PerformanceChartItem" => "PerformanceTemplate",
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems.OrganizationPerformanceChartItem" => "OrganizationPerformanceTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem" => "ProjectResourceWorkloadTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.VelocityChartItem" => "VelocityTemplate",
                    "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.CumulativeFlowDiagramChartItem" => "CumulativeFlowDiagramTemplate",
                    "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem" => "StereoTypePerStateTemplate",
                    "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.CalculatedPropertyChartItem" => "CalculatedPropertyChartItemTemplate",
                    _ => ""
                };
                
                if (!string.IsNullOrEmpty(dataTemplateKey))
                {
                    // TryFindResource returns null when the key is absent, and the "as" cast gives
                    // null when the resource is not a DataTemplate. Both cases reach the fallback
                    // below.
                    dataTemplate = Application.Current.TryFindResource(dataTemplateKey) as DataTemplate;
                }
            }

            // The empty template makes the bound content render nothing instead of receiving null.
            return dataTemplate ?? new DataTemplate();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
