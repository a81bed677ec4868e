/*
 * Decides whether a tree entry is shown. values[0] to values[3] are show flags for
 * DeletedInTarget, Attribute, DeletedInSource and ChildChanged, in that order, and values[4] is
 * the entry's kind. If the count or types don't match, the entry stays visible.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class FilterSettingsToVisibilityConverter : IMultiValueConverter
    {
        public static FilterSettingsToVisibilityConverter Instance = new FilterSettingsToVisibilityConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Requires exactly five values with the expected types before any flag is read.
            if (values.Length != 5 ||
                !(values[0] is bool) ||
                !(values[1] is bool) ||
                !(values[2] is bool) ||
                !(values[3] is bool) ||
                !(values[4] is ConflictKind))
            {
                return Visibility.Visible;
            }

            switch ((ConflictKind)values[4])
            {
                case ConflictKind.DeletedInTarget:
                    return !((bool)values[0]) ? Visibility.Collapsed : Visibility.Visible;

                case ConflictKind.Attribute:
                    return !((bool)values[1]) ? Visibility.Collapsed : Visibility.Visible;

                // For example, kind DeletedInSource with values[2] false gives Collapsed.
                case ConflictKind.DeletedInSource:
                    return !((bool)values[2]) ? Visibility.Collapsed : Visibility.Visible;

                case ConflictKind.ChildChanged:
                    return !((bool)values[3]) ? Visibility.Collapsed : Visibility.Visible;

                // Kinds without a flag are shown regardless of the filter settings.
                default:
                    return Visibility.Visible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
