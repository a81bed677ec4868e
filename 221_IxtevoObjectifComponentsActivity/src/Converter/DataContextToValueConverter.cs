namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Gives an unbound column's cell the row's data context itself as its value, so the column's
    /// item template binds to the row view model.
    /// </summary>
    public class DataContextToValueConverter : IValueConverter
    {
        public static DataContextToValueConverter Instance = new DataContextToValueConverter();
        private DataContextToValueConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
