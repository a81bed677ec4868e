/*
 * Picks the TextBlock style for a display DataGridCell. It resolves the column view model's
 * FullTypeName to a Type, gives enum columns the default text style, gives numeric types a numeric
 * style and gives everything else the default style. A new empty TextBlock style is returned when
 * no resource is found.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CellTextBlockStyleSelector : StyleSelector
    {
        private static CellTextBlockStyleSelector _instance = new CellTextBlockStyleSelector();
        public static CellTextBlockStyleSelector Instance = _instance;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var cell = container as DataGridCell;
            if (cell == null)
            {
                return null;
            }
            // Expects a DataGridUnboundColumn. Otherwise the cast throws.
            var column = (DataGridUnboundColumn)cell.Column;
            var columnViewModel = column.ColumnViewModel;

            Type type = null;
            if (columnViewModel != null && !string.IsNullOrEmpty(columnViewModel.FullTypeName))
            {
                // Returns null when the name cannot be resolved, so type may stay null.
                type = Type.GetType(columnViewModel.FullTypeName);
            }

            Style style;

            // A column counts as an enum when the resolved type derives directly from Enum or when
            // the view model marks it as an Enum kind. Both require a non-null type. This test
            // runs before the numeric check, so enum columns always get DefaultTextBlockStyle.
            if (type != null && 
                (type.BaseType == typeof (Enum) || 
                    (columnViewModel != null && 
                    columnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Enum)))
            {
                style = (Style)((FrameworkElement)container).TryFindResource("DefaultTextBlockStyle");
            }
            else if (type.IsNumericType())
            {
                style = (Style)((FrameworkElement)container).TryFindResource("DefaultTextBlockStyleForNumericValues");
            }
            else
            {
                style = (Style)((FrameworkElement)container).TryFindResource("DefaultTextBlockStyle");
            }

            // Returns an empty TextBlock style instead of null when the resource is missing.
            return style ?? new Style(typeof(TextBlock));
        }
    }
}
