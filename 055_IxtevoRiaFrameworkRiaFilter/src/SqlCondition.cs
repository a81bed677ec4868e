/*
 * Holds a typed condition whose parameter is XML markup, stored as an SqlCondition element with a
 * Type attribute, an optional Negate flag and an optional Param child. Parsing keeps the Param
 * child's inner markup as a string. AppendToXml parses that string back into a Param element, so
 * the markup round-trips instead of being flattened to text.
 */
using System.IO;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class SqlCondition : SimpleCondition
    {
        public string Type { get; set; }

        public SqlCondition()
        {
        }

        internal SqlCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.SqlCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.SqlCondition);
            }

            // The Type attribute must exist. Unlike in the other conditions, it is read before the
            // combination operator, and no Param child is required.
            Type = conditionAsXml.Attributes[TYPE].Value;

            if (conditionAsXml.Attributes[NEGATE] != null)
            {
                // bool.Parse throws on text other than True or False in any letter case.
                Negate = bool.Parse(conditionAsXml.Attributes[NEGATE].Value);
            }

            var combinationOperatorToPreviousCondition = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            if (combinationOperatorToPreviousCondition?.Attributes != null
                && combinationOperatorToPreviousCondition.Attributes["Type"] != null)
            {
                Enum.TryParse(combinationOperatorToPreviousCondition.Attributes["Type"].Value, out Operator combinationOperator);
                CombinationOperatorToPreviousCondition = combinationOperator;
            }

            var paramAsXml = conditionAsXml.SelectSingleNode(PARAM);
            if (paramAsXml != null)
            {
                // InnerXml keeps child elements and escaped characters as markup; without a Param
                // child, Param stays null.
                Param = paramAsXml.InnerXml;
            }
        }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.SqlCondition.ToString());
            conditionElement.SetAttribute("Type", Type);

            if (Negate)
            {
                conditionElement.SetAttribute(NEGATE, Negate.ToString());
            }

            // Param is written back as the inner markup of a Param element, the way it is read.
            if (Param != null)
            {
                var paramElement = document.CreateElement(PARAM);
                // Setting InnerXml parses the string, so Param must be well-formed markup or this
                // line throws.
                paramElement.InnerXml = Param;
                conditionElement.AppendChild(paramElement);
            }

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
