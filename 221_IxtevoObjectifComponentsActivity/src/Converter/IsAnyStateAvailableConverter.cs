/*
 * Yields a bool from three bound values. values[0] is a precomputed result, values[1] must be a
 * collection of UserStoryBoardStateViewModel, and values[2] is a flag. When the flag is false the
 * result is true whatever values[0] holds; otherwise values[0] is returned.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converter for <see cref="UserStoryBoardStateViewModel.CanMoveToAnyState"/>, which converts 
    /// <see cref="bool"/>
    /// </summary>
    public class IsAnyStateAvailableConverter : IMultiValueConverter
    {
        public static IsAnyStateAvailableConverter Instance = new IsAnyStateAvailableConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // DependencyProperty.UnsetValue in any slot means a binding is not yet resolved, so
            // the target is left alone.
            if (!values.Any() || values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // Expects at least three values, with bools at index 0 and 2; a null or non-bool there
            // makes the cast throw.
            var calculateIsPossibleForSelectedStates = (bool)values[0];
            var allStates = values[1] as IEnumerable<UserStoryBoardStateViewModel>;

            // values[1] only gates the result: if it is not a state collection, nothing is pushed
            // to the target.
            if (allStates == null)
            {
                return Binding.DoNothing;
            }

            // Bypass condition delivered by selected state of the kanban board, if no loaded state is selected.
            if (!(bool)values[2])
            {
                return true;
            }

            // Example: with values[2] true and values[0] false, the result is false; with
            // values[2] false it is true either way.
            return calculateIsPossibleForSelectedStates;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
