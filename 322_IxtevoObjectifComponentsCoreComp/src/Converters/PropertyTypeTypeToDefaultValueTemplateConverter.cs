/*
 * Picks the grid-cell data template used to edit a property type's default value, keyed on the
 * PropertyTypeType enum. Convert maps each editable kind to a resource key and looks that key up
 * in the application resources. Kinds with no editor, and values that are not a PropertyTypeType,
 * use the not-editable template. TryFindResource returns null for a missing key instead of
 * throwing, so an absent template reaches the binding as null. Conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PropertyTypeTypeToDefaultValueTemplateConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for XAML bindings; no per-instance state.
        /// </summary>
        public static PropertyTypeTypeToDefaultValueTemplateConverter Instance = new PropertyTypeTypeToDefaultValueTemplateConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting key, kept for the COM, inverse-reference, code, element-reference(s), link,
            // date and date-time kinds and for any enum value not listed in the switch.
            string templateName = "NotEditableCellTemplate";
            if (value != null && value is PropertyTypeType)
            {
                switch ((PropertyTypeType)value)
                {
                    // Cases that only break leave the not-editable key in place.
                    case PropertyTypeType.PTT_COMPROPERTY:
                        break;
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        templateName = "PropertyTypeDefaultValueBooleanCellTemplate";
                        break;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        templateName = "PropertyTypeDefaultValueEnumCellTemplate";
                        break;
                    case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                        break;
                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        templateName = "PropertyTypeDefaultValueNumericCellTemplate";
                        break;
                    case PropertyTypeType.PTT_FORMULAPROPERTY:
                        templateName = "PropertyTypeDefaultValueFormulaCellTemplate";
                        break;
                    case PropertyTypeType.PTT_CODEPROPERTY:
                        break;
                    case PropertyTypeType.PTT_DOUBLEPROPERTY:
                        templateName = "PropertyTypeDefaultValueDoubleCellTemplate";
                        break;
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                        break;
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                        templateName = "PropertyTypeDefaultValueStringCellTemplate";
                        break;
                    case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                        break;
                    case PropertyTypeType.PTT_LINKPROPERTY:
                        break;
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                        templateName = "PropertyTypeDefaultValueLargeTextCellTemplate";
                        break;
                    case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                        templateName = "PropertyTypeDefaultValueByteArrayCellTemplate";
                        break;
                    case PropertyTypeType.PTT_DATEPROPERTY:
                        break;
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        break;
                    case PropertyTypeType.PTT_XHTMLPROPERTY:
                        templateName = "PropertyTypeDefaultValueXHTMLCellTemplate";
                        break;
                    default:
                        break;
                }
            }

            // A missing key yields null here. A resource found under the key that is not a
            // DataTemplate makes this cast throw InvalidCastException.
            return (DataTemplate)Application.Current.TryFindResource(templateName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Convert is implemented, so bindings must not write back through this converter.
            throw new NotImplementedException();
        }
    }
}
