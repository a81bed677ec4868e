/*
 * Picks the TextBox style for an editing DataGridCell. It resolves the column view model's
 * FullTypeName to a Type, uses a numeric style resource for numeric types and the default TextBox
 * style otherwise, and falls back to a new empty style when neither resource is found.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CellEditorTextBoxStyleSelector : StyleSelector
    {
        private static CellEditorTextBoxStyleSelector _instance = new CellEditorTextBoxStyleSelector();
        public static CellEditorTextBoxStyleSelector Instance = _instance;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var cell = container as DataGridCell;
            if (cell == null)
            {
                return null;
            }
            // Expects the column to be a DataGridUnboundColumn. Otherwise the cast throws.
            var column = (DataGridUnboundColumn)cell.Column;
            var columnViewModel = column.ColumnViewModel;

            Type type = null;
            if (columnViewModel != null && !string.IsNullOrEmpty(columnViewModel.FullTypeName))
            {
                // Type.GetType returns null when the name cannot be resolved, for example a type
                // outside mscorlib and the calling assembly given without its assembly name. type
                // also stays null when there is no view model or no name.
                type = Type.GetType(columnViewModel.FullTypeName);
            }

            Style style;
            // type may be null at this point.
            if (type.IsNumericType())
            {
                style = (Style)((FrameworkElement)container).TryFindResource("DefaultTextBoxStyleForNumericValues");
            }
            else
            {
                style = (Style)((FrameworkElement)container).TryFindResource("DefaultTextBoxStyle");
            }

            // Returns an empty style instead of null when the resource is missing.
            return style ?? new Style(typeof(TextBlock));
        }
    }
}
