/*
 * Edit-mode counterpart of the Gantt read-only cell selector. It resolves the cell and checks for
 * a filter row in the same way through the shared helpers. It then returns NameColumnEditTemplate
 * for the Name column and defers to the tree query component's general editor selector for every
 * other column.
 */
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    public class GanttChartCellEditorDataTemplateSelector : DataTemplateSelector
    {
        public static GanttChartCellEditorDataTemplateSelector Instance = new GanttChartCellEditorDataTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = container as DataGridCell;
            // The container may be an element nested in the cell, so the search walks up to the
            // enclosing DataGridCell.
            if (cell == null && container != null)
            {
                cell = container.FindAncestor<DataGridCell>();
            }

            if (cell == null)
            {
                return null;
            }

            // Filter-row cells show their filter template even in edit mode.
            var filterGridTemplate = cell.SelectFilterTemplate(container);
            if (filterGridTemplate != null)
            {
                return filterGridTemplate;
            }

            if (cell.GetColumnKey() == "Name")
            {
                return container.TryFindResource("NameColumnEditTemplate");
            }

            return CellEditorDataTemplateSelector.Instance.SelectTemplate(item, container);
        }
    }
}
