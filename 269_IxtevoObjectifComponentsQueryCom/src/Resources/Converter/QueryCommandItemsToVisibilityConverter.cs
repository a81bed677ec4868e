using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converts query command list into <see cref="Visibility"/> for control that displays its execution button.
    /// The conversion is based on checking if any of the command items in the command list has commands.
    /// </summary>
    public class QueryCommandItemsToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance used from XAML; holds no state.
        /// </summary>
        public static QueryCommandItemsToVisibilityConverter Instance = new QueryCommandItemsToVisibilityConverter();

        /// <remarks>
        /// This conversion simply displays something if any of the subsequent commands is visible.
        /// </remarks>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var show = false;
            var commands = value as IEnumerable<QueryCommandItemViewModel>;
            if (commands != null)
            {
                foreach (var commandViewModel in commands)
                {
                    // Stops at the first item that has any command; an empty or null list leaves
                    // the control hidden.
                    show = commandViewModel.Commands.Any();
                    if (show) break;
                }
            }

            // Passing the parameter "Hidden" keeps the layout space by returning Hidden instead of
            // Collapsed when nothing is shown.
            return ( parameter != null && parameter is string && (string)parameter == Visibility.Hidden.ToString())
                ? show ? Visibility.Visible : Visibility.Hidden
                : show ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
