/*
 * Builds a map from each enum value name of a hierarchical query condition to its localized text.
 * The first value of the multi-binding must be the condition's XML node; further values are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter to determine which enum values are available for a condition, together with their localized names.
    /// </summary>
    public class HierarchicalQuerySelectableEnumTypeListConverter : IMultiValueConverter
    {
        public static HierarchicalQuerySelectableEnumTypeListConverter Instance =
            new HierarchicalQuerySelectableEnumTypeListConverter();

        private HierarchicalQuerySelectableEnumTypeListConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((values.Count() >= 1) && (values[0] is XmlNode))
            {
                // A node that yields no condition still returns this empty dictionary; only a
                // missing or non-XmlNode first value returns an empty string list instead.
                var enumValues = new Dictionary<string,string>();
                var queryCondition = HierarchicalQueryConditionExtension.TryGetConditionFromXmlNode((XmlNode)values[0]);
                if (queryCondition != null)
                {
                    foreach (var enumValueCondition in queryCondition.ConditionEnumValues)
                    {
						var localizedEnumValue =  HierarchicalQueryEnumValueToLocalizedStringConverter.GetLocalizedEnumValue(queryCondition, enumValueCondition.ValueName);
						// Localization goes through the shared helper, so untranslated names map
						// to themselves. Add throws if two enum value conditions share a
						// ValueName.
						enumValues.Add(enumValueCondition.ValueName, localizedEnumValue);
                    }
                }
                return enumValues;
            }
            return new List<string>();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                        System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
