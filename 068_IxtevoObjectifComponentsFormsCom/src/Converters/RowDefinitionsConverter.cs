/*
 * Rebuilds a Grid's row definitions from a panel orientation and the panel's list of form control
 * view models. It changes the grid's own row collection in place and returns that same collection.
 * The input array must hold six entries, with the grid, its rows, the OrientationKind and the
 * read-only control collection at indexes 0 to 3. After the rows are rebuilt, GridHelper is given
 * the grid.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class RowDefinitionsConverter : IMultiValueConverter
    {
        public static RowDefinitionsConverter Instance = new RowDefinitionsConverter();

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any wrong count or wrong type returns before the row collection is touched, so bad
            // input leaves the grid's rows as they were.
            if (values.Count() != 6)
            {
                return Binding.DoNothing;
            }
            //  grid
            Grid grid = values[0] as Grid;
            if (grid == null)
            {
                return Binding.DoNothing;
            }
            // rowdefinitions
            RowDefinitionCollection rowDefinitions = values[1] as RowDefinitionCollection;
            if (rowDefinitions == null)
            {
                return Binding.DoNothing;
            }
            // orientationkind
            if (values[2] is OrientationKind == false) {
                return Binding.DoNothing;
            }
            OrientationKind panerOrientation = (OrientationKind)values[2];

            //  observablecollection
            var observableCollection = values[3] as ReadOnlyObservableCollection<FormControlViewModel>;
            if (observableCollection == null)
            {
                return Binding.DoNothing;
            }
            // Clearing first means each call replaces every row rather than adding to the previous
            // layout.
            rowDefinitions.Clear();
            // stackpanel
            if (panerOrientation == OrientationKind.Horizontal)
            {
                rowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }
            else
            {
                foreach (FormControlViewModel fcVm in observableCollection)
                {
                    // Each control's VerticalSizing picks the row's unit. Three controls sized
                    // Star, Auto and Star give the rows 1*, Auto, 1*. Any sizing other than Star
                    // counts as Auto.
                    rowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, fcVm.VerticalSizing == CellSizingKind.Star ? GridUnitType.Star : GridUnitType.Auto) });
                }
            }
            // This runs only after the rows are rebuilt, so the helper works on the new set of
            // rows.
            GridHelper.InsertHorizontalGridSplitters(grid);
            // The grid already holds these rows, because the changes were made in place.
            return rowDefinitions;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
