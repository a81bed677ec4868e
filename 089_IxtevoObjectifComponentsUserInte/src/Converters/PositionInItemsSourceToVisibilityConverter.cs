/*
 * Decides whether an element inside an items control is shown, based on where its item sits:
 * first, last, not first or not last, as set by a PositionInItemsSource parameter. values[0] must
 * be the hosting ItemsControl and values[1] an element inside an item's template. Any other input
 * shape, or an unknown position, collapses the element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class PositionInItemsSourceToVisibilityConverter : IMultiValueConverter
    {
        public static PositionInItemsSourceToVisibilityConverter Instance = new PositionInItemsSourceToVisibilityConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;

            if (values == null || values.Count() < 2)
            {
                return Visibility.Collapsed;
            }

            if (!(parameter is PositionInItemsSource))
            {
                return Visibility.Collapsed;
            }

            if (!(values[0] is ItemsControl) || !(values[1] is FrameworkElement))
            {
                return Visibility.Collapsed;
            }

            var host = (ItemsControl)values[0];
            // Walks up from the element to a ContentPresenter ancestor and uses it as the item
            // container that the host's generator is asked about. If none is found, the element
            // collapses.
            var item = UiHelper.TryFindParent<ContentPresenter>((FrameworkElement)values[1]);
            if (item == null)
            {
                return Visibility.Collapsed;
            }

            var itemCount = host.Items.Count;
            // IndexFromContainer returns -1 for a presenter that is not a container of this host.
            // First, Last and NotFirst all fail for that index.
            var index = host.ItemContainerGenerator.IndexFromContainer(item);

            switch ((PositionInItemsSource)parameter)
            {
                case PositionInItemsSource.First:
                    result = itemCount >= 1 && index == 0;
                    break;

                case PositionInItemsSource.Last:
                    // Example: with 3 items, index 0 is First and NotLast, index 1 is NotFirst and
                    // NotLast, and index 2 is Last and NotFirst.
                    result = itemCount >= 1 && index == itemCount - 1;
                    break;

                case PositionInItemsSource.NotFirst:
                    // A single item counts as both first and last, while NotFirst and NotLast need
                    // at least two items.
                    result = itemCount >= 2 && index > 0;
                    break;

                case PositionInItemsSource.NotLast:
                    result = itemCount >= 2 && index < itemCount - 1;
                    break;
            }

            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
