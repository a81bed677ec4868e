/*
 * Picks the template for the inverse-property cell of a reference property type. Only the single
 * element reference kind and the inverse reference kind get editable templates, each with its own
 * key. Every other kind, including the plural element references kind, and any
 * non-PropertyTypeType value get the non-editable template.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class ReferencePropertyTypeInversePropertyCellTemplateConverter : IValueConverter
    {
        public static ReferencePropertyTypeInversePropertyCellTemplateConverter Instance = new ReferencePropertyTypeInversePropertyCellTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string dataTemplateType = "NotEditableCellTemplate";

            if (value == null || !(value is PropertyTypeType))
            {
                return (DataTemplate)Application.Current.TryFindResource(dataTemplateType);
            }

            switch ((PropertyTypeType)value)
            {
                // Only PTT_ELEMENTREFERENCEPROPERTY is matched here. PTT_ELEMENTREFERENCESPROPERTY
                // reaches the default case and is shown as not editable.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    dataTemplateType = "ReferencePropertyTypeInversePropertyCellTemplate";
                    break;
                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    dataTemplateType = "ReferencePropertyTypeInversePropertyInverseCellTemplate";
                    break;
                default:
                    dataTemplateType = "NotEditableCellTemplate";
                    break;
            }

            // Returns null when the chosen key is not in the application resources, because
            // TryFindResource does not throw.
            return (DataTemplate)Application.Current.TryFindResource(dataTemplateType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
