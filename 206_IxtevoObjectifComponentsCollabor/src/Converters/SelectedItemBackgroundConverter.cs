/*
 * Multi-value converter that returns the Brush passed as converter parameter when the two bound
 * ViewModels share an Id, and a transparent brush otherwise. values[0] is the selected view model,
 * and values[1] is the view model of the item being drawn.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Converters
{
    public class SelectedItemBackgroundConverter : IMultiValueConverter
    {
        public static SelectedItemBackgroundConverter Instance = new SelectedItemBackgroundConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than exactly two ViewModels, or a parameter that is not a Brush,
            // falls back to transparent.
            if (values == null || values == Binding.DoNothing || values.Count() != 2 || !values.All(v => v is ViewModel) || !(parameter is Brush))
            {
                return new SolidColorBrush(Colors.Transparent);
            }

            ViewModel selectedViewModel = values[0] as ViewModel;
            ViewModel viewModel = values[1] as ViewModel;

            if (viewModel.Id != selectedViewModel.Id)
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
