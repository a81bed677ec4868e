using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Converter that creates a tab name from the name (parameter: value) and the full type name of
    /// its view model (parameter: parameter): the "&lt;type&gt;HeaderStringFormat" resource applied to
    /// the name, or the name itself when there is no such resource.
    /// </summary>
    public class DynamicDiagramTypeToTabNameConverter : IValueConverter
    {
        public static DynamicDiagramTypeToTabNameConverter Instance = new DynamicDiagramTypeToTabNameConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string name) || !(parameter is string typeName))
            {
                return value;
            }

            return string.Format(Application.Current.TryFindResource($"{typeName}HeaderStringFormat") as string ?? "{0}", name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
