/*
 * Chooses the text of a use case diagram edge label from the bound label value and the edge type
 * passed as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    public class UseCaseEdgeLabelContentConverter : IValueConverter
    {
        public static UseCaseEdgeLabelContentConverter Instance = new UseCaseEdgeLabelContentConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resultLabelText = string.Empty;
            var labelText = value as string;
            var edgeType = parameter as string;

            // A null parameter gives an empty label; a parameter that is not a string also ends up
            // empty, through the default case.
            if (parameter == null)
            {
                return resultLabelText;
            }

            switch (edgeType)
            {
                // A label equal to the type name is replaced with "include"; any other label is
                // shown as is, which is null when the value is not a string.
                case "UsesRelationship":
                    if (edgeType == labelText)
                    {
                        return "include";
                    }
                    else
                    {
                        return labelText;
                    }

                case "CommunicatesRelationship":
                    if (edgeType == labelText)
                    {
                        return "communicate";
                    }
                    else
                    {
                        return labelText;
                    }

                // Unknown edge types give an empty label whatever the value.
                default:
                    return resultLabelText;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
