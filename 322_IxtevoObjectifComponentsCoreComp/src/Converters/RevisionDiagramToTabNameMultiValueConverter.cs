namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts the display name of a diagram (or the diagram's type) and the last modification date into a name
    /// that can be used for a tab.
    /// </summary>
    public class RevisionDiagramToTabNameMultiValueConverter : IMultiValueConverter
    {
        public static RevisionDiagramToTabNameMultiValueConverter Instance = new RevisionDiagramToTabNameMultiValueConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return null;
            }

            // An empty array throws here, since only null is checked first.
            if (!(values[0] is string displayName))
            {
                return null;
            }

            // Inline object of key stereo type hierarchy representing the diagram type name, and date of the diagram revision
            if (!(parameter is List<object> typeDateInlineObject &&
                  typeDateInlineObject[0] is string typeName &&
                  typeDateInlineObject[1] is DateTime dateTime))
            {
                return null;
            }

            // A type-specific format like "Diagram {0}" becomes "Diagram rev {0}"; with no
            // resource, just the name is used. Then the date is appended, e.g. "Plan rev A (..)".
            // The display name is inserted as is and is never used as a format string.
            return string.Format(
                    (Application.Current.TryFindResource($"{typeName}HeaderStringFormat") as string ?? "{0}")
                    .Replace(" {0}", " rev {0}"),
                    displayName) + " (" +
                dateTime.ToString(Thread.CurrentThread.CurrentUICulture) + ")";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
