/*
 * Lists the filter condition types that can be chosen for a hierarchical query condition stored in
 * an XML node, leaving the choice itself to AvailableFilterConditionTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Xml;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Enums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.RiaFramework.RiaFilter;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    /// <summary>
    /// Converter to determine which filter conditions are available for a condition list.
    /// </summary>
    public class HierarchicalQuerySelectableConditionListConverter : IMultiValueConverter
    {
        public static HierarchicalQuerySelectableConditionListConverter Instance =
            new HierarchicalQuerySelectableConditionListConverter();

        /// <summary>
        /// Private so that bindings use the shared Instance.
        /// </summary>
        private HierarchicalQuerySelectableConditionListConverter()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts as an empty list, so the binding gets an empty, non-null list in three cases:
            // there is not exactly one value, the value is not an XmlNode, or no condition can be
            // read from it.
            var selectableConditionList = new List<HierarchicalQueryFilterConditionType>();
            if ((values.Count() == 1)
                    && (values[0] is XmlNode))
            {
                var queryCondition = HierarchicalQueryConditionExtension.TryGetConditionFromXmlNode((XmlNode)values[0]);
                if (queryCondition != null)
                {
                    // The list from the extension replaces the empty default and is returned as it
                    // is.
                    selectableConditionList = HierarchicalQueryConditionExtension.AvailableFilterConditionTypes(queryCondition);
                }
            }
            return selectableConditionList;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                        System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
