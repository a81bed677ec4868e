/*
 * Builds a tab header "<formatted revision> (<date>)" from a revision string and a parameter list
 * holding a type name and a DateTime. For type "Uml" whose "UmlHeaderStringFormat" resource is
 * "Diagram {0}" and value "3", the format becomes "Diagram rev {0}" and the result "Diagram rev 3
 * (<date>)"; without that resource the format is "{0}" and no "rev" is inserted. The date is
 * rendered with the thread's current UI culture, not the culture argument.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Converter that cretes a formatted string based upon the passed string value (parameter: value)
    /// and the DateTime object given in the parameter-List (parameter: parameter).
    /// </summary>
    public class RevisionDiagramToTabNameConverter
        : IValueConverter
    {
        public static RevisionDiagramToTabNameConverter Instance = new RevisionDiagramToTabNameConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value throws InvalidCastException here rather than returning null.
            if (
                string.IsNullOrEmpty((string)value) ||
                parameter == null
                )
            {
                return null;
            }

            List<object> formattingObjects = parameter as List<object>;

            // The list needs at least two entries; a shorter list throws
            // ArgumentOutOfRangeException.
            if (
                   formattingObjects == null
                || !(formattingObjects[0] is string)
                || !(formattingObjects[1] is DateTime)
                )
            {
                return null;
            }

            // found formatting objects
            return string.Format(
                "{0} ({1})",
                String.Format(
                    (
                        (Application.Current.TryFindResource(string.Format("{0}HeaderStringFormat", formattingObjects[0])) as string) ?? "{0}"
                        ).Replace(" {0}", " rev {0}"
                    ), value
                ),
                ((DateTime)formattingObjects[1]).ToString(Thread.CurrentThread.CurrentUICulture)
            );
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
