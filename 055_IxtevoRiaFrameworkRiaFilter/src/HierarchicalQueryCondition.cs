/*
 * Holds a hierarchical filter condition and converts it to and from XML. The condition consists of
 * a condition kind, descriptive attributes on the param element, the compared value, an optional
 * chain of navigation path steps and a list of enum values. The internal constructor parses a
 * condition element into these properties, handing the navigation path element and each enum value
 * element to their own classes. AppendToXml creates a new element, writes the operator to the
 * previous condition when needed, and fills the element through UpdateXmlNode. UpdateXmlNode can
 * also rewrite an existing element in place from the current property values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class HierarchicalQueryCondition : SimpleCondition
    {
        #region constructors

        public HierarchicalQueryCondition()
        {
            // UpdateXmlNode iterates ConditionEnumValues without a null test, so the list must not
            // be replaced with null through the public setter.
            ConditionEnumValues = new List<HierarchicalQueryConditionEnumValue>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so ConditionEnumValues exists before parsed enum
        /// values are added to it.
        /// </summary>
        internal HierarchicalQueryCondition(XmlNode conditionAsXml) : this()
        {
            if(conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            if (conditionAsXml.Name != ConditionType.HierarchicalQueryCondition.ToString())
                throw new Exception("XmlNode must be of type " + ConditionType.HierarchicalQueryCondition);

            var combinationOperator = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            // Without an operator node or Type attribute, CombinationOperatorToPreviousCondition
            // keeps its current value.
            if (combinationOperator != null && combinationOperator.Attributes != null && combinationOperator.Attributes["Type"] != null)
            {
                // The TryParse result is ignored; an unknown or differently cased name assigns
                // UNDEFINED, the default Operator member.
                Enum.TryParse(combinationOperator.Attributes["Type"].Value, out Operator combinationOperatorParsed);
                CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            var xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("QueryCondition is not complete.");

            // The condition kind is read from the condition element itself, while every other
            // descriptor below is read from the param element, matching where UpdateXmlNode writes
            // them.
            ConditionKind = conditionAsXml.AttributeValue(CONDITION_KIND, "");
            ContextEntityFullTypeName = xmlParam.AttributeValue(CONTEXTENTITY_FULLTYPENAME, "");
            PropertyName = xmlParam.AttributeValue(PROPERTY_NAME, "");
            PropertyKind = xmlParam.AttributeValue(PROPERTY_KIND, "");
            PropertyTypeKind = xmlParam.AttributeValue(PROPERTY_TYPE_KIND, "");
            LocalizationKey = xmlParam.AttributeValue(LOCALIZATIONKEY, "");
            CalculatedPropertyFullTypeName = xmlParam.AttributeValue(CALCULATED_PROPERTY_FULLTYPENAME, "");
            CalculatedPropertyGenericPropertyTargetTypeFullTypeName = xmlParam.AttributeValue(CALCULATED_PROPERTY_GENERICPROPERTYTARGETTYPEFULLTYPENAME, "");
            EnumTypeName = xmlParam.AttributeValue(ENUMTYPENAME, "");

            // The compared value is the param element's text.
            Param = xmlParam.InnerText;

            // A plain name in SelectSingleNode matches direct children only, so just the first
            // navigation path child is parsed here. Further steps are read recursively by
            // HierarchicalQueryConditionNavigationPath.
            var xmlConditionNavigationPath = conditionAsXml.SelectSingleNode(HierarchicalQueryConditionNavigationPath.XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH);
            if (xmlConditionNavigationPath != null)
            {
                ConditionNavigationPath = new HierarchicalQueryConditionNavigationPath(xmlConditionNavigationPath);
            }
            // Every direct enum value child is added in document order; with none present the list
            // stays empty.
            var xmlConditionEnumValues = conditionAsXml.SelectNodes(HierarchicalQueryConditionEnumValue.XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE);
            foreach (XmlElement xmlConditionEnumValue in xmlConditionEnumValues)
            {
                ConditionEnumValues.Add(new HierarchicalQueryConditionEnumValue(xmlConditionEnumValue));
            }
        }

        #endregion

        #region public properties

        public String ConditionKind { get; set; }

        public string ContextEntityFullTypeName { get; set; }

        public String PropertyKind { get; set; }

        public String PropertyTypeKind { get; set; }

        public string CalculatedPropertyFullTypeName { get; set; }

        public String CalculatedPropertyGenericPropertyTargetTypeFullTypeName { get; set; }

        public string EnumTypeName { get; set; }

        public String LocalizationKey { get; set; }

        public HierarchicalQueryConditionNavigationPath ConditionNavigationPath { get; set; }

        public List<HierarchicalQueryConditionEnumValue> ConditionEnumValues { get; set; }

        #endregion

        #region internal methods

        /// <summary>
        /// Writes the condition as xml to the document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="parentElement"></param>
        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            // The operator element is written only when the parent already has children, so it
            // directly precedes this condition and is left out for the first one.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                XmlElement xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", this.CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            XmlElement xmlQueryCondition = document.CreateElement(ConditionType.HierarchicalQueryCondition.ToString());

            // The element is filled before it is attached. This works because CreateElement
            // already set its OwnerDocument, which UpdateXmlNode uses to create child elements.
            UpdateXmlNode(xmlQueryCondition);

            // With no parent the condition becomes the document element, which requires the
            // document to have none yet.
            if (parentElement == null)
            {
                document.AppendChild(xmlQueryCondition);
            }
            else
            {
                parentElement.AppendChild(xmlQueryCondition);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Rewrites a condition element from the current properties. An existing param element is
        /// reused and keeps its position; otherwise one is appended. All navigation path and enum
        /// value children are removed and then written again from ConditionNavigationPath and
        /// ConditionEnumValues, so repeated calls don't duplicate them. Attributes already present
        /// are overwritten, not cleared.
        /// </summary>
        public void UpdateXmlNode(XmlElement condition)
        {
            condition.SetAttribute(CONDITION_KIND, ConditionKind);
            var xmlParam = condition.SelectSingleNode(PARAM) as XmlElement;
            if (xmlParam == null)
            {
                xmlParam = condition.OwnerDocument.CreateElement(PARAM);
                condition.AppendChild(xmlParam);
            }
            xmlParam.InnerText = Param;
            xmlParam.SetAttribute(CONTEXTENTITY_FULLTYPENAME, ContextEntityFullTypeName);
            xmlParam.SetAttribute(PROPERTY_NAME, PropertyName);
            xmlParam.SetAttribute(PROPERTY_KIND, PropertyKind);
            xmlParam.SetAttribute(PROPERTY_TYPE_KIND, PropertyTypeKind);
            xmlParam.SetAttribute(LOCALIZATIONKEY, LocalizationKey);
            xmlParam.SetAttribute(CALCULATED_PROPERTY_FULLTYPENAME, CalculatedPropertyFullTypeName);
            xmlParam.SetAttribute(CALCULATED_PROPERTY_GENERICPROPERTYTARGETTYPEFULLTYPENAME, CalculatedPropertyGenericPropertyTargetTypeFullTypeName);
            xmlParam.SetAttribute(ENUMTYPENAME, EnumTypeName);

            // ToList takes a snapshot of the matches so the children are removed from a fixed list
            // rather than from the node list being enumerated.
            foreach (var xmlConditionNavigationPath in condition.SelectNodes(HierarchicalQueryConditionNavigationPath.XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH).OfType<XmlElement>().ToList())
            {
                condition.RemoveChild(xmlConditionNavigationPath);
            }

            // When ConditionNavigationPath is null, the element ends up with no navigation path
            // child at all.
            if (ConditionNavigationPath != null)
            {
                ConditionNavigationPath.AppendToXml(condition.OwnerDocument, condition);
            }

            foreach (var xmlConditionEnumValue in condition.SelectNodes(HierarchicalQueryConditionEnumValue.XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE).OfType<XmlElement>().ToList())
            {
                condition.RemoveChild(xmlConditionEnumValue);
            }

            // Enum value elements are appended after the navigation path, in list order.
            foreach (var enumValue in ConditionEnumValues)
            {
                enumValue.AppendToXml(condition.OwnerDocument, condition);
            }
        }
        #endregion

    }
}
