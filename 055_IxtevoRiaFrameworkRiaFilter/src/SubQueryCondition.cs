/*
 * Holds a sub-query: an SQL operator, an aggregate function, a navigation path, an optional nested
 * where condition and a parameter text, stored as a SubQueryCondition element. The nested
 * condition is the single child element named after a condition type, and it is parsed recursively
 * through TryGetCondition. Param carries the aggregate function and the path as attributes and the
 * parameter as its text. AppendToXml writes the nested condition first and Param after it.
 */
using System.Linq;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class SubQueryCondition : SimpleCondition
    {
        public SubQueryCondition()
        {
        }

        internal SubQueryCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.SubQueryCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.SubQueryCondition);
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
                throw new Exception("SubQueryCondition is not complete.");
            }

            // SqlOperator on the element, and NavigationPath and SqlAggregateFunction on Param,
            // are required and read without null checks.
            SqlOperator = conditionAsXml.Attributes[SQL_OPERATOR].Value;

            SubQueryNavigationPath = paramAsXml.Attributes[NAVIGATION_PATH].Value;
            SqlAggregateFunction = paramAsXml.Attributes[SQL_AGGREGATE_FUNCTION].Value;

            SubQueryWhereCondition = null;
            var childConditions = GetChildConditions(conditionAsXml);
            // The where condition is taken only when exactly one child condition exists; with
            // none, or with two or more, it stays null. Example: two child QueryCondition elements
            // give no where condition at all.
            if (childConditions.Count() == 1)
            {
                // An incomplete child throws from its constructor and aborts this parse.
                if (TryGetCondition(childConditions.First(), out var childCondition))
                {
                    SubQueryWhereCondition = childCondition;
                }
            }

            Param = paramAsXml.InnerText;
        }

        public string SubQueryNavigationPath { get; set; }

        public ConditionBase SubQueryWhereCondition { get; set; }

        public string SqlOperator { get; set; }

        public string SqlAggregateFunction { get; set; }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.SubQueryCondition.ToString());
            conditionElement.SetAttribute(SQL_OPERATOR, SqlOperator);

            // It is appended while the element is still empty, so no CombinationOperator precedes
            // the where condition and its own operator is not written.
            if (SubQueryWhereCondition != null)
            {
                SubQueryWhereCondition.AppendToXml(document, conditionElement);
            }

            // Param follows the where condition. The parser finds both by name, so their order
            // does not matter when reading.
            var paramElement = document.CreateElement(PARAM);
            paramElement.SetAttribute(SQL_AGGREGATE_FUNCTION, SqlAggregateFunction);
            paramElement.SetAttribute(NAVIGATION_PATH, SubQueryNavigationPath);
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
