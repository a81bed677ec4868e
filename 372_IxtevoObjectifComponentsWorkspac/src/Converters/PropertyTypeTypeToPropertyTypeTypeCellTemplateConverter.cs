/*
 * Chooses the cell DataTemplate for a property type value by resource key. Both element reference
 * kinds share one reference template, and inverse references get their own. Every other
 * PropertyTypeType gets the generic property type template, while a value that is not a
 * PropertyTypeType gets the non-editable template.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class PropertyTypeTypeToPropertyTypeTypeCellTemplateConverter : IValueConverter
    {
        public static PropertyTypeTypeToPropertyTypeTypeCellTemplateConverter Instance = new PropertyTypeTypeToPropertyTypeTypeCellTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string dataTemplateType = "NotEditableCellTemplate";

            if (value == null || !(value is PropertyTypeType))
            {
                // TryFindResource returns null when the key is missing, and the cast passes null
                // through, so the cell gets no template rather than an exception. A resource of a
                // different type under that key would make the cast throw.
                return (DataTemplate)Application.Current.TryFindResource(dataTemplateType);
            }

            switch ((PropertyTypeType)value)
            {
                // The single and plural element reference kinds fall through to the same template.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                    dataTemplateType = "ReferencePropertyTypeTypeCellTemplate";
                    break;
                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    dataTemplateType = "InverseReferencePropertyTypeTypeCellTemplate";
                    break;
                default:
                    dataTemplateType = "PropertyTypeTypeCellTemplate";
                    break;
            }

            return (DataTemplate)Application.Current.TryFindResource(dataTemplateType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
