/*
 * Holds an SQL operator, a property description and a parameter text in the XML form of a
 * QueryCondition element. The property description is made of a navigation path, a name, a kind
 * and a type kind. The operator is an attribute of the element, the property description is given
 * as attributes of its Param child, and the parameter is that child's text. Parsing also takes the
 * combination operator from the preceding sibling. AppendToXml writes the same layout, so both
 * sides must be changed together.
 */
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class QueryCondition : SimpleCondition
    {
        public QueryCondition()
        {
        }

        internal QueryCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.QueryCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.QueryCondition);
            }

            var combinationOperatorToPreviousCondition = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            if (combinationOperatorToPreviousCondition?.Attributes != null
                && combinationOperatorToPreviousCondition.Attributes["Type"] != null)
            {
                Enum.TryParse(combinationOperatorToPreviousCondition.Attributes["Type"].Value, out Operator combinationOperator);
                CombinationOperatorToPreviousCondition = combinationOperator;
            }

            var paramAsXml = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null
                || paramAsXml == null
                || paramAsXml.Attributes == null)
            {
                throw new Exception("QueryCondition is not complete.");
            }

            // SqlOperator and all four Param attributes must be present. Each is read without a
            // null check, so an absent one throws when its Value is read.
            SqlOperator = conditionAsXml.Attributes[SQL_OPERATOR].Value;

            NavigationPath = paramAsXml.Attributes[NAVIGATION_PATH].Value;
            PropertyName = paramAsXml.Attributes[PROPERTY_NAME].Value;
            PropertyKind = paramAsXml.Attributes[PROPERTY_KIND].Value;
            PropertyTypeKind = paramAsXml.Attributes[PROPERTY_TYPE_KIND].Value;
            // InnerText flattens any markup inside Param to its text.
            Param = paramAsXml.InnerText;
        }

        public string NavigationPath { get; set; }

        public string PropertyKind { get; set; }

        public string PropertyTypeKind { get; set; }

        public string SqlOperator { get; set; }

        /// <summary>
        /// SqlAggregateFunction, SqlTableName and SqlColumnName are not read or written by this
        /// class's XML methods, so their values do not survive a round trip through XML; the same
        /// holds for the inherited Negate.
        /// </summary>
        public string SqlAggregateFunction { get; set; }

        public string SqlTableName { get; set; }

        public string SqlColumnName { get; set; }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.QueryCondition.ToString());
            conditionElement.SetAttribute(SQL_OPERATOR, SqlOperator);

            var paramElement = document.CreateElement(PARAM);
            paramElement.SetAttribute(PROPERTY_NAME, PropertyName);
            paramElement.SetAttribute(PROPERTY_KIND, PropertyKind);
            paramElement.SetAttribute(PROPERTY_TYPE_KIND, PropertyTypeKind);
            paramElement.SetAttribute(NAVIGATION_PATH, NavigationPath);
            paramElement.InnerText = Param;

            conditionElement.AppendChild(paramElement);

            if (parentElement == null)
            {
                document.AppendChild(conditionElement);
            }
            else
            {
                parentElement.AppendChild(conditionElement);
            }
        }
    }
}
