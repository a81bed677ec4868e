/*
 * Maps an organization resource planning chart view model to its chart template by chart type. Two
 * bar chart types each have a named template. Any other type, or any other item, falls back to the
 * base selector.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    using System.Windows;
    using System.Windows.Controls;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

    public class OrganizationResourceChartTemplateSelector : DataTemplateSelector
    {
        public static OrganizationResourceChartTemplateSelector Instance = new OrganizationResourceChartTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is OrganizationResourcePlanningChartViewModel element)
            {
                // ChartType is cast to the enum, so numbers without a matching member simply match
                // neither branch.
                var chartType = (OrganizationResourceChartType)element.ChartType;
                if (chartType == OrganizationResourceChartType.Bar_AvailableAndPlannedWorkingTimes)
                {
                    return container.TryFindResource("ChartTemplate_OrganizationResource_AvailableAndPlannedWorkingTime");
                }
                else if (chartType == OrganizationResourceChartType.Bar_WorkingTimeFreeCapacities)
                {
                    return container.TryFindResource("ChartTemplate_OrganizationResource_FreeCapacities");
                }
            }

            // The base DataTemplateSelector returns null, leaving the content without a selected
            // template.
            return base.SelectTemplate(item, container);
        }
    }
}
