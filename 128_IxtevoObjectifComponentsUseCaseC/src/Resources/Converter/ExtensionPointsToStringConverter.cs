/*
 * Builds the text label for an extend relationship from three bound values: a custom label, a
 * stereotype name and a collection of extension points. The label starts with the custom label
 * when it has visible text, otherwise with the stereotype in guillemets, and every extension point
 * name is then appended after a comma.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converts a bunch of extension points to a string separated by ,
    /// </summary>
    public class ExtensionPointsToStringConverter : IMultiValueConverter
    {
        public static ExtensionPointsToStringConverter Instance = new ExtensionPointsToStringConverter();

        /// <summary>
        /// Custom string representation for the extends relationship.
        /// </summary>
        private const string ExtendsRelationshipReplacement = "extend";

        /// <inheritdoc />
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            // Any other number of bound values gives an empty label, because the slots are read by
            // position.
            if (value == null ||
                value.Length != 3)
            {
                return result;
            }

            string customLabel = value[0] as string;

            string stereotype = value[1] as string;
            if (stereotype == "ExtendsRelationship")
            {
                stereotype = ExtendsRelationshipReplacement;
            }

            stereotype = string.Format("«{0}»", stereotype);

            result = string.IsNullOrWhiteSpace(customLabel) ? stereotype : customLabel;

            IEnumerable<ExtensionPointViewModel> points = value[2] as IEnumerable<ExtensionPointViewModel>;
            if (points != null)
            {
                foreach (ExtensionPointViewModel point in points)
                {
                    // With no custom label, stereotype ExtendsRelationship and points A and B, the
                    // result is «extend», A, B.
                    result += ", ";
                    result += point.ExtensionPointName;
                }
            }

            return result;
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
