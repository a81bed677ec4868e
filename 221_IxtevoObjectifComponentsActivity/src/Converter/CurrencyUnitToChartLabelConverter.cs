namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Convert the curreny unit (for example "EUR") to a label format string
    /// so that the format of labels is ok. 
    /// </summary>
    public class CurrencyUnitToChartLabelConverter : IValueConverter
    {
        public static CurrencyUnitToChartLabelConverter Instance = new CurrencyUnitToChartLabelConverter();
        private CurrencyUnitToChartLabelConverter()
        {
        }

        /// <summary>
        /// Convert the curreny unit (for example "EUR") to a string so 
        /// that the format of labels is ok. 
        /// Example: "{0:0,0.00} €"
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two decimals with a thousands group, e.g. 1234.5 formats as 1,234.50.
            string format = "{0:0,0.00}";
            if ((value is string))
            {
                object intermediate = CurrencyUnitToCurrencySymbolConverter.Instance.Convert(value, typeof(string), null, culture);
                // A blank symbol leaves the plain number format without a trailing space.
                if (!string.IsNullOrWhiteSpace((string)intermediate))
                {
                    // For example with symbol "€" the result is "{0:0,0.00} €".
                    format = string.Format("{0} {1}", format, intermediate);
                }
            }

            return format;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
