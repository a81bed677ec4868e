/*
 * Chooses a chart DataTemplate for a dashboard chart view model by comparing its type-name string
 * with fixed names. It returns the matching template property. The template properties start as
 * null and must be assigned by whoever sets up the selector. An unmatched name or an unassigned
 * property yields null, meaning no template.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Selectors
{
    public class DashBoardItemChartDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Field initializers run in textual order, so _instance is created before Instance copies
        /// it. Both fields then refer to one shared selector, and templates set through either
        /// field apply to both.
        /// </summary>
        public static DashBoardItemChartDataTemplateSelector _instance = new DashBoardItemChartDataTemplateSelector();

        public static DashBoardItemChartDataTemplateSelector Instance = _instance;

        /// <summary>
        /// Each template property is read only by SelectTemplate. One that is never set makes its
        /// chart type render without a template.
        /// </summary>
        public DataTemplate EarnedValueTemplate { get; set; }

        public DataTemplate BurnDownTemplate { get; set; }
        
        
        public DataTemplate EstimatedCompletionTemplate { get; set; }
        
        public DataTemplate OrganizationPerformanceTemplate { get; set; }
        
        public DataTemplate ProjectResourceWorkloadTemplate { get; set; }
        
        
        public DataTemplate CumulativeFlowDiagramTemplate { get; set; }
        
        public DataTemplate VelocityTemplate { get; set; }

        public DataTemplate PerformanceTemplate { get; set; }

        /// <summary>
        /// The item must be a DashBoardItemChartViewModel. The cast uses "as", so null or any other
        /// type gets no template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            var dashBoardItemChartViewModel = item as DashBoardItemChartViewModel;
            if (dashBoardItemChartViewModel == null)
                return null;

            // Matching is by exact ordinal string comparison, so a name must equal a case label
            // character for character to get its template.
            switch (dashBoardItemChartViewModel.DashBoardItemTypeName)
            {
                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueChartItem":
                    return EarnedValueTemplate;

                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.BurnDownChartItem":
                    return BurnDownTemplate;
                
                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EstimatedCompletionChartItem":
                    return EstimatedCompletionTemplate;
                    
                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.PerformancChartItem":
                    return PerformanceTemplate;
                    
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems.OrganizationPerformanceChartItem":
                    return OrganizationPerformanceTemplate;

                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem":
                    return ProjectResourceWorkloadTemplate;
                
                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.CumulativeFlowDiagramChartItem":
                    return CumulativeFlowDiagramTemplate;
                    
                case "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.VelocityChartItem":
                    return VelocityTemplate;
            }


            // Reached for type names not listed above; WPF then shows the item without a selected
            // template.
            return null;
        }
    }
}
