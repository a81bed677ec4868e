/*
 * Holds an operator string and a parameter text in the XML form of a DetailQueryCountCondition
 * element: the operator is an Operator attribute, and the parameter is the text of a Param child.
 * The internal constructor reads that element, together with the operator joining it to its
 * previous sibling. AppendToXml writes the same shape back, so the two must be changed together.
 */
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class DetailQueryCountCondition : ConditionBase
    {
        public DetailQueryCountCondition()
        {
        }

        internal DetailQueryCountCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.DetailQueryCountCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.DetailQueryCountCondition);
            }

            var combinationOperatorToPreviousCondition = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            if (combinationOperatorToPreviousCondition?.Attributes != null
                && combinationOperatorToPreviousCondition.Attributes["Type"] != null)
            {
                Enum.TryParse(combinationOperatorToPreviousCondition.Attributes["Type"].Value, out Operator combinationOperator);
                CombinationOperatorToPreviousCondition = combinationOperator;
            }

            // SelectSingleNode with a bare name finds a direct child element named Param. An
            // element's Attributes collection is present even when empty, so in practice this
            // check only requires the Param child.
            var paramAsXml = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null
                || paramAsXml == null
                || paramAsXml.Attributes == null)
            {
                throw new Exception("DetailQueryCountCondition is not complete.");
            }

            // The Operator attribute must exist, because the indexer result is used without a null
            // check. Param keeps only the text content of the Param element, with any markup
            // flattened.
            Operator = conditionAsXml.Attributes[OPERATOR].Value;
            Param = paramAsXml.InnerText;
        }

        public string Param { get; set; }

        public string Operator { get; set; }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            // Same rule as the other conditions: an operator element precedes this one only if the
            // parent already has children.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.DetailQueryCountCondition.ToString());
            conditionElement.SetAttribute(OPERATOR, Operator);

            var paramElement = document.CreateElement(PARAM);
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
