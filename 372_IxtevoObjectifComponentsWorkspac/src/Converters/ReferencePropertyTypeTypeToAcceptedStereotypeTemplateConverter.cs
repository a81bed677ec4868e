/*
 * Picks the accepted-stereotype cell template for a property type. Element reference and inverse
 * reference kinds each get their own template. All other kinds, and any value that is not a
 * PropertyTypeType, get the non-editable template.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class ReferencePropertyTypeTypeToAcceptedStereotypeTemplateConverter : IValueConverter
    {
        public static ReferencePropertyTypeTypeToAcceptedStereotypeTemplateConverter Instance = new ReferencePropertyTypeTypeToAcceptedStereotypeTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string dataTemplateType = "NotEditableCellTemplate";

            // Unlike the sibling converters, there is no early return here. A null or non-enum
            // value keeps the initial non-editable key and falls through to the single lookup
            // below.
            if (value != null && value is PropertyTypeType)
            {
                switch ((PropertyTypeType)value)
                {
                    // The plural PTT_ELEMENTREFERENCESPROPERTY kind is not listed, so it gets the
                    // non-editable template.
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                        dataTemplateType = "ReferencePropertyTypeAcceptedStereotypeCellTemplate";
                        break;
                    case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                        dataTemplateType = "ReferencePropertyTypeAcceptedStereotypeInverseCellTemplate";
                        break;
                    default:
                        dataTemplateType = "NotEditableCellTemplate";
                        break;
                }
            }

            return (DataTemplate)Application.Current.TryFindResource(dataTemplateType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
