using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// Builds an edge label: a non-blank description wins as is; otherwise the part name is wrapped
    /// in guillemets, such as «name».
    /// </summary>
    public class EdgeSemanticElementToLabelTextConverter : System.Windows.Data.IMultiValueConverter
    {
        public static EdgeSemanticElementToLabelTextConverter Instance = new EdgeSemanticElementToLabelTextConverter();

        public object Convert (object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string toReturn = string.Empty;

            // Only three or four values are accepted; any other count gives an empty label.
            if (values is null || 
                !(values.Length == 3 ||
                 values.Length == 4))
            {
                return toReturn;
            }

            string semanticElementDescription = values[0] as string;         // First value is the semantic elements name.

            if(!string.IsNullOrWhiteSpace(semanticElementDescription))
            {
                // The description is returned without guillemets.
                return semanticElementDescription;
            }

            toReturn = values[1] as string;                                 // Second value is the edge part name.

            string connectionTypeName = values[2] as string;                // Third value is the connection type name.

            // When the part name just repeats the connection type name, a non-blank defining form
            // description replaces it.
            if(toReturn == connectionTypeName)                              // No different names
            {
                string definingFormDescription = values.Length == 4 ? values[3] as string : null;       // Fourth value, if available, is the edge part defining form description
                if (!string.IsNullOrWhiteSpace(definingFormDescription))      // Upper name should override lower name
                {
                    toReturn = definingFormDescription;                             // One more level of override
                }
            }

            if(string.IsNullOrWhiteSpace(toReturn))
            {
                return string.Empty;
            }

            toReturn = string.Format("«{0}»", toReturn);
            return toReturn;
        }
        public object[] ConvertBack (object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
