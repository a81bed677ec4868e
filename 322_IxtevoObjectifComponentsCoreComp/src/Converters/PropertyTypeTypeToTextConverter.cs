/*
 * Produces the display name of a property kind for the UI. Convert accepts a boxed
 * PropertyTypeType and returns an empty string for anything else. The static
 * GetPropertyTypeTypeText does the work and can also be called directly from code. For each kind
 * it pairs a localization key with a built-in German fallback text, asks LocalizationService to
 * localize the key, and returns the fallback when the answer starts with "@".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PropertyTypeTypeToTextConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for XAML bindings; the converter keeps no state.
        /// </summary>
        public static PropertyTypeTypeToTextConverter Instance = new PropertyTypeTypeToTextConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and values of other types fail this test and produce an empty string, not null.
            if (value is PropertyTypeType)
            {
                return GetPropertyTypeTypeText((PropertyTypeType)value);
            }
            // An empty string keeps text targets blank rather than showing a type name.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: display text cannot be mapped back to a kind here.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Example: PTT_DOUBLEPROPERTY looks up "PropertyTypeType_FloatingPoint"; if the localized
        /// result begins with "@", the method returns "Fließkomma Zahl" instead.
        /// </summary>
        public static string GetPropertyTypeTypeText(PropertyTypeType propertyTypeType)
        {
            // Both start empty, so an enum value missing from the switch sends an empty key to the
            // service and falls back to empty text.
            string key = "";
            string defaultText = "";

            switch (propertyTypeType)
            {
                // Each case sets both the resource key and the text used when that key's localized
                // result is rejected.
                case PropertyTypeType.PTT_COMPROPERTY:
                    key = "PropertyTypeType_ComReference";
                    defaultText = "COM-Referenz";
                    break;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    key = "PropertyTypeType_Boolean";
                    defaultText = "Boolean";
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    key = "PropertyTypeType_Enum";
                    defaultText = "Aufzählung";
                    break;
                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    key = "PropertyTypeType_InverseReference";
                    defaultText = "Inverse Referenz";
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    key = "PropertyTypeType_Numeric";
                    defaultText = "Numerisch";
                    break;
                case PropertyTypeType.PTT_FORMULAPROPERTY:
                    key = "PropertyTypeType_FormulaNumeric";
                    defaultText = "Berechnet (Numerisch)";
                    break;
                case PropertyTypeType.PTT_CODEPROPERTY:
                    key = "PropertyTypeType_Code";
                    defaultText = "Code";
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    key = "PropertyTypeType_FloatingPoint";
                    defaultText = "Fließkomma Zahl";
                    break;
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    key = "PropertyTypeType_ElementReference";
                    defaultText = "Referenz";
                    break;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    key = "PropertyTypeType_String";
                    defaultText = "Text";
                    break;
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                    key = "PropertyTypeType_ElementReferences";
                    defaultText = "ReferenzListe";
                    break;
                case PropertyTypeType.PTT_LINKPROPERTY:
                    key = "PropertyTypeType_Link";
                    defaultText = "Hyperlink";
                    break;
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    key = "PropertyTypeType_LargeString";
                    defaultText = "LargeText";
                    break;
                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    key = "PropertyTypeType_ByteArray";
                    defaultText = "Datei";
                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                    key = "PropertyTypeType_Date";
                    defaultText = "Datum";
                    break;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    key = "PropertyTypeType_DateTime";
                    defaultText = "DatumZeit";
                    break;
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    key = "PropertyTypeType_XHTML";
                    defaultText = "XHTML";
                    break;
                default:
                    break;
            }

            string res = LocalizationService.Localize(key);

            // A localized result that begins with "@" is not shown, and the German fallback for
            // the kind is returned instead. Any other result, including an empty one, is returned
            // unchanged.
            if (res.StartsWith("@"))
            {
                return defaultText;
            }
            return res;
        }
    }
}
