/*
 * Produces a data context for assigned-resources bindings. Values already implementing
 * IAssignedResourcesProperty pass through unchanged, and every other value is handed to
 * DeserializeJsonConverter. ConvertBack always returns null.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Binding = System.Windows.Data.Binding;
using IValueConverter = System.Windows.Data.IValueConverter;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class AssignedResourcesDataContextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IAssignedResourcesProperty)
                return value;

            return new DeserializeJsonConverter().Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
    }
}
