/*
 * Chooses the template for a dashboard item: chart view models get the "DashBoardChartTemplate"
 * resource found from the container, and every other item goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Selectors
{
    public class DashBoardItemDataTemplateSelector : DataTemplateSelector
    {
        public static DashBoardItemDataTemplateSelector Instance = new DashBoardItemDataTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DashBoardItemChartViewModel)
            {
                // The container must be a FrameworkElement, and the resource, if found, must be a
                // DataTemplate, or the casts throw. A missing resource gives null.
                return (DataTemplate) ((FrameworkElement) container).TryFindResource("DashBoardChartTemplate");
            }

            // The base DataTemplateSelector returns null, so non-chart items get no template from
            // this selector.
            return base.SelectTemplate(item, container);
        }

    }
}
