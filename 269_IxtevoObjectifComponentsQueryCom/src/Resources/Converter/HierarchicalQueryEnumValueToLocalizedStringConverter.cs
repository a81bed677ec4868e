/*
 * Turns an enum value name into its localized text for a hierarchical query condition read from an
 * XML node, and exposes the lookup as a static helper that other converters reuse. Convert needs
 * exactly two values, the condition node and the value name. It yields an empty string when either
 * has the wrong type or no condition can be read from the node.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter to translate a string containing an Enumerator value
    /// to a string containing the translation of that enumerator value.
    /// </summary>
    public class HierarchicalQueryEnumValueToLocalizedStringConverter : IMultiValueConverter
    {
        public static HierarchicalQueryEnumValueToLocalizedStringConverter Instance =
            new HierarchicalQueryEnumValueToLocalizedStringConverter();

        /// <summary>
        /// Private so that Instance is the only instance.
        /// </summary>
        private HierarchicalQueryEnumValueToLocalizedStringConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values.Count() == 2) && (values[0] is XmlNode) && (values[1] is string))
            {
                var enumValue = (string)values[1];
                var queryCondition = HierarchicalQueryConditionExtension.TryGetConditionFromXmlNode((XmlNode)values[0]);
                if (queryCondition != null)
                {
                    return GetLocalizedEnumValue(queryCondition, enumValue);
                }
            }
            return String.Empty;
        }

		public static string GetLocalizedEnumValue(HierarchicalQueryCondition queryCondition, string enumValue)
		{
			var localizedEnumValue = string.Empty;
			// Without an enum type name no key is built and the raw value is returned; for
			// example, type Color and value Red look up the key Color_Red.
			if (!string.IsNullOrWhiteSpace(queryCondition.EnumTypeName))
			{
				localizedEnumValue = LocalizationManager.Instance.LocalizeString($"{queryCondition.EnumTypeName}_{enumValue}", false);
			}
			// An empty or whitespace translation also falls back to the raw value name.
			if (string.IsNullOrWhiteSpace(localizedEnumValue))
			{
				localizedEnumValue = enumValue;
			}
			return localizedEnumValue;
		}

		/// <summary>
		/// Converts a value that is produced by the binding target back to the binding source.
		/// </summary>
		/// <exception cref="NotImplementedException"></exception>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
			System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
