using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Picks the cell template used to edit a property type's default value; types without an
    /// editable default keep the read-only template.
    /// </summary>
    public class PropertyTypeTypeToDefaultValueTemplateConverter : IValueConverter
    {
        public static PropertyTypeTypeToDefaultValueTemplateConverter Instance = new PropertyTypeTypeToDefaultValueTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Fallback for null, non-PropertyTypeType values, unlisted enum members and the cases
            // that only break.
            string templateName = "NotEditableCellTemplate";
            if (value != null && value is PropertyTypeType)
            {
                switch ((PropertyTypeType)value)
                {
                    // Reference, code, link and date kinds deliberately keep the read-only
                    // template.
                    case PropertyTypeType.ComReference:
                        break;
                    case PropertyTypeType.Boolean:
                        templateName = "PropertyTypeDefaultValueBooleanCellTemplate";
                        break;
                    case PropertyTypeType.Enum:
                        templateName = "PropertyTypeDefaultValueEnumCellTemplate";
                        break;
                    case PropertyTypeType.InverseReference:
                        break;
                    case PropertyTypeType.Numeric:
                        templateName = "PropertyTypeDefaultValueNumericCellTemplate";
                        break;
                    case PropertyTypeType.FormulaNumeric:
                        templateName = "PropertyTypeDefaultValueFormulaCellTemplate";
                        break;
                    case PropertyTypeType.Code:
                        break;
                    case PropertyTypeType.FloatingPoint:
                        templateName = "PropertyTypeDefaultValueDoubleCellTemplate";
                        break;
                    case PropertyTypeType.ElementReference:
                        break;
                    case PropertyTypeType.String:
                        templateName = "PropertyTypeDefaultValueStringCellTemplate";
                        break;
                    case PropertyTypeType.ElementReferences:
                        break;
                    case PropertyTypeType.Link:
                        break;
                    case PropertyTypeType.LargeString:
                        templateName = "PropertyTypeDefaultValueLargeTextCellTemplate";
                        break;
                    case PropertyTypeType.ByteArray:
                        templateName = "PropertyTypeDefaultValueByteArrayCellTemplate";
                        break;
                    case PropertyTypeType.Date:
                        break;
                    case PropertyTypeType.DateTime:
                        break;
                    case PropertyTypeType.XHTML:
                        templateName = "PropertyTypeDefaultValueXHTMLCellTemplate";
                        break;
                    default:
                        break;
                }
            }

            // TryFindResource returns null when no resource has this key, so the binding can
            // receive null rather than a template.
            return (DataTemplate)Application.Current.TryFindResource(templateName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
