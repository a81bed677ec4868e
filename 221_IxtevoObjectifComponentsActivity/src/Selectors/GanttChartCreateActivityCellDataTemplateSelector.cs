/*
 * Chooses templates for the cells of the row used to create a new activity. The Name column gets
 * an input template and every other column an empty placeholder. Cells that cannot be resolved, or
 * whose tag is not a CreateActivityViewModel, get no template from this selector.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    public class GanttChartCreateActivityCellDataTemplateSelector : DataTemplateSelector
    {
        public static GanttChartCreateActivityCellDataTemplateSelector Instance = new GanttChartCreateActivityCellDataTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = container as DataGridCell;
            if (cell == null && container != null)
            {
                // Walks up the visual tree when the container is an element inside the cell.
                cell = container.FindVisualAncestor<DataGridCell>();
            }

            if (cell == null || !cell.IsTagOfViewModelType<CreateActivityViewModel>())
            {
                return null;
            }

            var columnKey = cell.GetColumnKey();

            // A null or unknown column key falls to GridEmptyColumnTemplate, so only the Name
            // column shows an input.
            return container.TryFindResource(columnKey == "Name" ? "NewActivityNameColumnTemplate" : "GridEmptyColumnTemplate");
        }
    }
}
