/*
 * Bridges a WPF binding to the shared presence helper: the forward conversion passes the bound
 * value straight to EmployeePresenceHelper.ConvertToDisplayValue, and the back conversion hands
 * the edited text to ConvertFromDisplayValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters {
    public class DisplayDateTimeToDateTimeStringConverter : IValueConverter {
        public static DisplayDateTimeToDateTimeStringConverter Instance = new DisplayDateTimeToDateTimeStringConverter();
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return EmployeePresenceHelper.ConvertToDisplayValue(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // value.ToString() runs before the helper is called, so the back conversion needs a
            // non-null value; DateTime.MinValue is passed as the second argument.
            return EmployeePresenceHelper.ConvertFromDisplayValue(value.ToString(), DateTime.MinValue);
        }
    }
}
