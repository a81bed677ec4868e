/*
 * Holds a predicate kind, a property name, an argument and a negation flag, stored as a
 * PredicateCondition element. The element's Type attribute names the predicate, an optional Negate
 * attribute carries the flag, and a Param child carries the property name as an attribute and the
 * argument as text. The internal constructor reads that shape, along with the operator to the
 * previous sibling. AppendToXml writes it back; Negate is written only when true, so an absent
 * attribute reads back as false.
 */
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class PredicateCondition : SimpleCondition
    {
        public string PredicateType { get; set; }

        /// <summary>
        /// The predicate types the server evaluates, by the names PredicateType carries.
        /// </summary>
        public static class PredicateKind
        {
            public const string IsOfType = "IsOfType";
            public const string AnyElementInHierarchyHasStereotype = "AnyElementInHierarchyHasStereotype";
            public const string IsTemplateOrganization = "IsTemplateOrganization";
            public const string IsTemplateProject = "IsTemplateProject";
        }

        public PredicateCondition()
        {
        }

        internal PredicateCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.PredicateCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.PredicateCondition);
            }

            var combinationOperatorToPreviousCondition = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            if (combinationOperatorToPreviousCondition?.Attributes != null
                && combinationOperatorToPreviousCondition.Attributes["Type"] != null)
            {
                Enum.TryParse(combinationOperatorToPreviousCondition.Attributes["Type"].Value, out Operator combinationOperator);
                CombinationOperatorToPreviousCondition = combinationOperator;
            }

            // Param must be a direct child element, and its presence is in practice what this
            // check enforces.
            var paramAsXml = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null
                || paramAsXml == null
                || paramAsXml.Attributes == null)
            {
                throw new Exception("PredicateCondition is not complete.");
            }

            // The Type attribute on the condition element and the PropertyName attribute on Param
            // are required; both are read without a null check.
            PredicateType = conditionAsXml.Attributes["Type"].Value;

            if (conditionAsXml.Attributes[NEGATE] != null)
            {
                // bool.Parse accepts True or False in any letter case and throws on any other
                // text, which aborts the parse.
                Negate = bool.Parse(conditionAsXml.Attributes[NEGATE].Value);
            }

            PropertyName = paramAsXml.Attributes[PROPERTY_NAME].Value;
            Param = paramAsXml.InnerText;
        }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.PredicateCondition.ToString());
            conditionElement.SetAttribute("Type", PredicateType);

            // Only true is written, as the text True, which bool.Parse reads back.
            if (Negate)
            {
                conditionElement.SetAttribute(NEGATE, Negate.ToString());
            }

            var paramElement = document.CreateElement(PARAM);
            // PropertyName is always written, because the parser requires this attribute.
            paramElement.SetAttribute(PROPERTY_NAME, PropertyName);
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
