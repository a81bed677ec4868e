/*
 * Finds, in a collection of view models, the first user property view model whose property type
 * name equals the string parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class SelectPropertyFromPropertyTypeConverter
        : IValueConverter
    {
        public static SelectPropertyFromPropertyTypeConverter Instance
            = new SelectPropertyFromPropertyTypeConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Invalid input yields null rather than passing the value through.
            if (!(value is ReadOnlyObservableCollection<ViewModel>)
                || !(parameter is string)
                || String.IsNullOrEmpty((string)parameter))
            {
                return null;
            }

            ReadOnlyObservableCollection<ViewModel> viewModels
                = (ReadOnlyObservableCollection<ViewModel>)value;
            string propertyTypeName = (string)parameter;

            // Matching is exact and case-sensitive, and only UserPropertyViewModel items are
            // searched, so inverse user properties never match; no match returns null.
            return viewModels.OfType<UserPropertyViewModel>()
                .FirstOrDefault(u => u.PropertyTypeName == propertyTypeName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
