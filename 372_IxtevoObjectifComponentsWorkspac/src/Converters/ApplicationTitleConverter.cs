/*
 * Builds a window title from up to four bound values: a base title, an optional path-like name
 * whose last segment is appended, and a user name taken from the third value or, failing that,
 * from the fourth. Each appended part is prefixed with " - ". ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class ApplicationTitleConverter : IMultiValueConverter
    {
        public static ApplicationTitleConverter Instance = new ApplicationTitleConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // While the first binding is still unresolved, an empty title is returned instead of
            // trying to cast UnsetValue. ElementAtOrDefault gives null for missing positions, so
            // supplying fewer than four values does not throw.
            if (values.ElementAtOrDefault(0) == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            string title = (string)values.ElementAtOrDefault(0);

            if (values.ElementAtOrDefault(1) is string)
            {
                string name = (string)values[1];
                string contextKindString = string.Empty;

                if (!string.IsNullOrEmpty(name))
                {
                    // Only the text after the last slash is appended. For example,
                    // "Design/Project" adds " - Project", and a name without any slash adds
                    // nothing.
                    int index = name.LastIndexOf('/');

                    if (index != -1)
                    {
                        contextKindString = name.Substring(index + 1);
                        title += string.Format(" - {0}", contextKindString);
                    }
                }
            }

            // The fourth value is read only when the third is not a string, so a null third value
            // falls back to the fourth.
            if (values.ElementAtOrDefault(2) is string)
            {
                string username = (string)values[2];
                title += string.Format(" - {0}", username);
            }
            else if (values.ElementAtOrDefault(3) is string)
            {
                string username = (string)values[3];
                title += string.Format(" - {0}", username);
            }

            return title;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
