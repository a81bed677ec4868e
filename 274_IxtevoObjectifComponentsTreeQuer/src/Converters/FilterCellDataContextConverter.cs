/*
 * Finds the column filter that belongs to a grid column so that a filter cell can bind to it. The
 * first bound value must be the GridFilterViewModel and the second the column. The column's key is
 * taken from one of three column shapes, checked in turn, and the first filter in ColumnFilters
 * with a GridColumn of that key is returned.
 */
using DlhSoft.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class FilterCellDataContextConverter : IMultiValueConverter
    {
        public static FilterCellDataContextConverter Instance = new FilterCellDataContextConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly the filter view model and the column. Any other count leaves the
            // target unchanged.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            GridFilterViewModel gridFilterViewModel = values[0] as GridFilterViewModel;
            if (gridFilterViewModel == null)
            {
                return Binding.DoNothing;
            }

            DataTreeGridColumn dataTreeGridColumn;
            // An unbound column is matched by the Key of its column view model. An unbound column
            // without a view model falls through to the later checks.
            if (values[1] is DataGridUnboundColumn unboundColumn && !(unboundColumn.ColumnViewModel is null))
            {
                // FirstOrDefault returns null when no filter has this key, so the target is set to
                // null instead of being left unchanged.
                return gridFilterViewModel.ColumnFilters
                    .FirstOrDefault(f => f.GridColumn?.Key == unboundColumn.ColumnViewModel.Key);
            }
            
            dataTreeGridColumn = values[1] as DataTreeGridColumn;
            // Tree grid columns carry their key in the Tag of a ContentControl header, and the Tag
            // is compared through ToString.
            if (dataTreeGridColumn != null && dataTreeGridColumn.Header is System.Windows.Controls.ContentControl headerContentControl && headerContentControl.Tag != null)
            {
                return gridFilterViewModel.ColumnFilters
                    .FirstOrDefault(f => f.GridColumn?.Key == headerContentControl.Tag.ToString());
            }

            if (values[1] is GridColumnViewModel columnViewModel)//Gridviews with Columnviewmodels
            {
                return gridFilterViewModel.ColumnFilters
                    .FirstOrDefault(f => f.GridColumn?.Key == columnViewModel.Key);
            }

            // No supported column shape matched, so the binding keeps its current value.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
