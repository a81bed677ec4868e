namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Localizes a key: the parameter is a key prefix, the value the rest of the key (the
    /// single-value form of LocalizationMultiConverter).
    /// </summary>
    public class LocalizationConverter : IValueConverter
    {
        public static LocalizationConverter Instance = new LocalizationConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueString = value as string;
            if (string.IsNullOrEmpty(valueString))
            {
                return null;
            }

            return LocalizationManager.Instance.Localize((parameter as string) + valueString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
