/*
 * Maps a project kind to a background brush looked up in application resources. The single-value
 * Convert switches directly on a ProjectKind. The multi-value Convert takes a kind plus one or two
 * integer colour values and builds a brush from the first non-zero colour. When no colour is
 * non-zero, it falls back to the kind's resource brush through GetColorForContextKind. GetIntValue
 * turns bound colour values that arrive as long or nullable long into ints and treats anything
 * else as zero.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using CoreXaml = Ixtevo.Objectif.Components.CoreComponent.CoreXaml;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class ProjectTypeToBackgroundBrushConverter : IValueConverter, IMultiValueConverter
    {
        public static ProjectTypeToBackgroundBrushConverter Instance =
            new ProjectTypeToBackgroundBrushConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush color = null;

            try
            {
                // If the value cannot be unboxed as ProjectKind, including null, the exception is
                // swallowed by the catch below. That leaves color null, so the organisation brush
                // is returned.
                ProjectKind contextKind = (ProjectKind)value;
                switch (contextKind)
                {
                    case ProjectKind.TemplateProject:
                        color = Application.Current.TryFindResource(CoreXaml.Brushes.ProjectTemplateColorBrush) as SolidColorBrush;
                        break;
                    case ProjectKind.Tutorial:
                        color = Application.Current.TryFindResource(CoreXaml.Brushes.TutorialProjectColorBrush) as SolidColorBrush;
                        break;
                    case ProjectKind.Project:
                        color = Application.Current.TryFindResource(CoreXaml.Brushes.ProjectColorBrush) as SolidColorBrush;
                        break;
                    default:
                        // Any kind not listed above, including a numeric value outside the enum,
                        // gets the organisation brush.
                        color = Application.Current.TryFindResource(CoreXaml.Brushes.OrganisationColorBrush) as SolidColorBrush;
                        break;
                }
            }
            // We are catching type errors, so...
            catch (Exception) { }

            // The fallback also covers a resource that is missing or is not a SolidColorBrush. It
            // returns the raw resource object, which is null if the organisation key is missing
            // too.
            return color ?? Application.Current.TryFindResource(CoreXaml.Brushes.OrganisationColorBrush);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array gives the undefined brush before any element is read.
            if (!values.Any())
            {
                return Application.Current.TryFindResource(CoreXaml.Brushes.UndefinedColorBrush);
            }

            // We are expecting multiple parameters in an array to be able to have a return a default color from the converter (by using the
            // ProjectKind parameter.
            ProjectKind projectKind = ProjectKind.Project;
            // A first value that is not a ProjectKind, such as UnsetValue while a binding is
            // pending, leaves the default Project kind in place.
            if (values[0] is ProjectKind)
            {
                projectKind = (ProjectKind)values[0];
            }
            // The second value is the primary colour, converted through GetIntValue so that null
            // or non-long inputs count as 0.
            int colorValue = GetIntValue(values[1]);

            // ... if the user color is 0 (transparent), ignore that value...
            if (colorValue == 0 && values.Length > 2)
            {
                // The third value is a fallback colour. It is consulted only when the primary
                // colour is 0 and a third value was supplied.
                colorValue = GetIntValue(values[2]);
            }

            // ... if the user color was not transparent (0) then create the new brush...
            if (colorValue != 0)
            {
                // On a little-endian machine the int is read as ARGB. For example, 0xFF336699
                // gives bytes [0x99, 0x66, 0x33, 0xFF], so A=0xFF, R=0x33, G=0x66, B=0x99. A
                // non-zero value with a zero top byte, such as 0x00336699, still takes this path
                // and yields a fully transparent brush.
                byte[] colorBytes = BitConverter.GetBytes(colorValue);
                return new SolidColorBrush(Color.FromArgb(colorBytes[3], colorBytes[2], colorBytes[1], colorBytes[0]));
            }

            // ...else return the defult color for the current project kind.
            return GetColorForContextKind(projectKind) ?? Application.Current.TryFindResource(CoreXaml.Brushes.UndefinedColorBrush);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a proper value from the input parameter.
        /// </summary>
        private static int GetIntValue(object value)
        {
            // Bindings with NULL value are serialized as long = 0.
            if (value is long)
            {
                // In the default unchecked context the cast keeps the low 32 bits of the long,
                // which carry the ARGB value.
                return (int)((long)value);
            }
            else
            {
                // This can happen with databese generated fields - when not defined.
                if (value is long?)
                {
                    long? temp = (long?)value;

                    if (temp.HasValue)
                    {
                        return (int)temp.Value;
                    }
                }
            }

            // Null, a boxed int, a string or any other type gives 0, which the multi-value Convert
            // treats as "no colour".
            return 0;
        }

        /// <summary>
        /// Uses the same kind-to-resource mapping as the single-value Convert. It returns null when
        /// the resource is missing or is not a SolidColorBrush, so the caller can substitute the
        /// undefined brush.
        /// </summary>
        private SolidColorBrush GetColorForContextKind(ProjectKind contentKind)
        {
            SolidColorBrush brush = null;

            switch (contentKind)
            {
                case ProjectKind.TemplateProject:
                    brush = Application.Current.TryFindResource(CoreXaml.Brushes.ProjectTemplateColorBrush) as SolidColorBrush;
                    break;
                case ProjectKind.Tutorial:
                    brush = Application.Current.TryFindResource(CoreXaml.Brushes.TutorialProjectColorBrush) as SolidColorBrush;
                    break;
                case ProjectKind.Project:
                    brush = Application.Current.TryFindResource(CoreXaml.Brushes.ProjectColorBrush) as SolidColorBrush;
                    break;
                default:
                    brush = Application.Current.TryFindResource(CoreXaml.Brushes.OrganisationColorBrush) as SolidColorBrush;
                    break;
            }

            return brush;
        }
    }
}
