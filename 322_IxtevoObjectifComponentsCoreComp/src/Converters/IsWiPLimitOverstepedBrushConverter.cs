using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using Colors = System.Windows.Media.Colors;

    public class IsWiPLimitOverstepedBrushConverter : IMultiValueConverter
    {
        public static IsWiPLimitOverstepedBrushConverter Instance = new IsWiPLimitOverstepedBrushConverter();

        /// <summary>
        /// Returns a red brush when the elements of the state group exceed its work in progress limit, otherwise a black brush.
        /// </summary>
        /// <param name="values">Current values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any missing binding falls back to black, so an unset limit or collection never shows
            // red.
            if (values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                return new SolidColorBrush(Colors.Black);
            }

            var elements = values[0] as IEnumerable<ElementKanbanBoardPaneElementViewModel>;
            var stateGroup = values[1] as ElementKanbanBoardPaneStateGroupViewModel;
            if (elements == null || stateGroup == null)
            {
                return new SolidColorBrush(Colors.Black);
            }

            if (!stateGroup.HasDefinedWiPLimit)
            {
                return new SolidColorBrush(Colors.Black);
            };

            // Counts only the elements whose state belongs to this group. The limit is overstepped
            // only when the count is strictly greater, so a column exactly at its limit stays
            // black.
            var currentState = elements.Where(el => stateGroup.StateNames.Contains(el.CurrentStateName)).OrderBy(el => el.Name);
            if (currentState.Count() > stateGroup.WorkInProgressLimit)
            {
                return new SolidColorBrush(Colors.Red);
            };

            return new SolidColorBrush(Colors.Black);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
