/*
 * Chooses read-only cell templates for the Gantt chart grid and holds the extension methods that
 * the Gantt cell selectors share. SelectTemplate first finds the owning DataGridCell from the
 * container. It then tries, in order, a filter-row template, a dedicated Name-column template and
 * the tree query component's general read-only selector. The helper reads a cell's column key from
 * an unbound column's view model or from the Tag of a tree column's header. It picks the empty or
 * filled filter template depending on whether the grid filter holds a filter for that key.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using DlhSoft.Windows.Controls;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    public class GanttChartCellReadOnlyDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Shared instance, so the selector can be used from XAML without creating a new one.
        /// </summary>
        public static GanttChartCellReadOnlyDataTemplateSelector Instance = new GanttChartCellReadOnlyDataTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = container as DataGridCell;
            // The container may be an element inside the cell rather than the cell itself, so the
            // search walks up to the enclosing cell.
            if (cell == null && container != null)
            {
                cell = container.FindAncestor<DataGridCell>();
            }

            // With no cell there is no column key, so no template is chosen.
            if (cell == null)
            {
                return null;
            }

            // A filter-row template takes precedence over every column-specific template.
            var filterGridTemplate = cell.SelectFilterTemplate(container);
            if (filterGridTemplate != null)
            {
                return filterGridTemplate;
            }

            if (cell.GetColumnKey() == "Name")
            {
                return container.TryFindResource("NameColumnTemplate");
            }

            return CellReadOnlyDataTemplateSelector.Instance.SelectTemplate(item, container);
        }
    }

    public static partial class GanttChartTemplateSelectorHelper
    {
        public static DataTemplate SelectFilterTemplate(this DataGridCell cell, DependencyObject container)
        {
            // A null result means the cell is not treated as a filter cell, and the caller goes on
            // to its other templates.
            var filter = GetTagAsViewModelType<GridFilterViewModel>(cell);
            if (filter == null)
            {
                return null;
            }

            // Looks for a filter on this cell's column by comparing keys.
            var highlight = filter.ColumnFilters.FirstOrDefault(c => c.GridColumn?.Key == cell.GetColumnKey());
            if (highlight == null)
            {
                return container.TryFindResource("EmptyColumnFilterTemplate");
            }

            return container.TryFindResource("ColumnFilterTemplate");
        }

        public static string GetColumnKey(this DataGridCell cell)
        {
            // Unbound columns take the key from their view model. Tree columns take it from the
            // header's Tag, so a header that is a plain string yields null.
            if (cell.Column is DataGridUnboundColumn unboundColumn && unboundColumn.ColumnViewModel != null)
            {
                return unboundColumn.ColumnViewModel.Key;
            }
            else if (cell.Column is DataTreeGridColumn treeDataColumn)
            {
                if (treeDataColumn.Header is ContentControl headerTextBox && headerTextBox.Tag != null)
                {
                    return headerTextBox.Tag.ToString();
                }
            }

            return null;
        }

        public static bool IsTagOfViewModelType<TViewModelType>(this DataGridCell contextCell) where TViewModelType : ViewModel
        {
            // True exactly when the tag lookup used by SelectFilterTemplate returns a non-null
            // view model of that type.
            return GetTagAsViewModelType<TViewModelType>(contextCell) != null;
        }

        public static DataTemplate TryFindResource(this DependencyObject container, string templateName)
        {
            // A missing resource gives null. A container that is not a FrameworkElement, or a
            // found resource that is not a DataTemplate, throws InvalidCastException.
            return (DataTemplate)((FrameworkElement)container).TryFindResource(templateName);
        }
    }
}
