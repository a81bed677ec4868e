using System;
using System.Globalization;
using System.Windows.Data;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    /// <summary>
    /// Turns a cell's JSON text into an object of the type given as the converter parameter.
    /// </summary>
    public class DeserializeJsonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var json = value as string;
            var type = parameter as Type;
            if (string.IsNullOrEmpty(json) || type == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
