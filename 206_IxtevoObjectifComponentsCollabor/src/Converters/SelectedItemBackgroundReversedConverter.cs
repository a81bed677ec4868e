/*
 * Inverse of the selected-item background test. The Brush given as converter parameter is returned
 * for each item whose Id differs from the selected view model's Id, and the matching item gets a
 * transparent brush.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Converters
{
    public class SelectedItemBackgroundReversedConverter : IMultiValueConverter
    {
        public static SelectedItemBackgroundReversedConverter Instance = new SelectedItemBackgroundReversedConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Invalid input also yields transparent, so while bindings are unresolved no item gets
            // the brush.
            if (values == null || values == Binding.DoNothing || values.Count() != 2 || !values.All(v => v is ViewModel) || !(parameter is Brush))
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            ViewModel selectedViewModel = values[0] as ViewModel;
            ViewModel viewModel = values[1] as ViewModel;

            // values[0] is the selected view model, and values[1] is the item being drawn.
            if (viewModel.Id == selectedViewModel.Id)
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            return (Brush)parameter;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
