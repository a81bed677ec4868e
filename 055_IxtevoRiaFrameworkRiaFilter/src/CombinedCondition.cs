/*
 * Groups child conditions into one condition that is read from and written to a CombinedCondition
 * XML element. When parsing, it takes the operator joining this group to its previous sibling from
 * the CombinationOperator element just before it. It then turns each child element named after a
 * condition type into a sub-condition through TryGetCondition, in document order. Writing mirrors
 * that layout: each sub-condition appends itself under the new element, and each one after the
 * first is preceded by a CombinationOperator element holding its own operator. The same list backs
 * enumeration and collection initializers.
 */
using System.Collections.Generic;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public class CombinedCondition : ConditionBase, IEnumerable<ConditionBase>
    {
        /// <summary>
        /// Kept in insertion order, which is also the XML order AppendToXml writes; nothing here
        /// rejects duplicates or null entries.
        /// </summary>
        private readonly IList<ConditionBase> _subConditions = new List<ConditionBase>();

        public CombinedCondition()
        {
        }

        internal CombinedCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
            {
                throw new ArgumentNullException(nameof(conditionAsXml));
            }

            if (conditionAsXml.Name != ConditionType.CombinedCondition.ToString())
            {
                throw new Exception("XmlNode must be of type " + ConditionType.CombinedCondition);
            }

            // The operator sits on the sibling before this element, not on it. If the Type text is
            // not an Operator name, TryParse yields the enum's default value, and that value is
            // still assigned.
            var combinationOperatorToPreviousCondition = GetCombinationOperatorToPreviousCondition(conditionAsXml);
            if (combinationOperatorToPreviousCondition?.Attributes != null
                && combinationOperatorToPreviousCondition.Attributes["Type"] != null)
            {
                Enum.TryParse(combinationOperatorToPreviousCondition.Attributes["Type"].Value, out Operator combinationOperator);
                CombinationOperatorToPreviousCondition = combinationOperator;
            }

            // Children with other names, such as whitespace, are skipped. A child whose
            // constructor finds it incomplete throws, which aborts the whole parse.
            foreach (var childConditionAsXmlNode in GetChildConditions(conditionAsXml))
            {
                if (TryGetCondition(childConditionAsXmlNode, out var childCondition))
                {
                    AddSubCondition(childCondition);
                }
            }
        }

        public IList<ConditionBase> SubConditions => _subConditions;

        /// <summary>
        /// Returns this so that calls can be chained.
        /// </summary>
        public CombinedCondition AddSubCondition(ConditionBase subCondition)
        {
            _subConditions.Add(subCondition);
            return this;
        }

        /// <summary>
        /// Lets a collection initializer fill the sub-conditions.
        /// </summary>
        public void Add(ConditionBase subCondition)
        {
            AddSubCondition(subCondition);
        }

        public IEnumerator<ConditionBase> GetEnumerator()
        {
            return _subConditions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool RemoveSubCondition(ConditionBase subCondition)
        {
            return _subConditions.Remove(subCondition);
        }

        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            // An operator element is written only when the parent already has children. The first
            // condition under a parent therefore gets no operator element, and its own operator is
            // not written.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                var combinationOperatorElement = document.CreateElement(COMBINATION_OPERATOR);
                combinationOperatorElement.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(combinationOperatorElement);
            }

            var conditionElement = document.CreateElement(ConditionType.CombinedCondition.ToString());
            foreach (var subCondition in _subConditions)
            {
                subCondition.AppendToXml(document, conditionElement);
            }

            // A null parent makes this condition the document root.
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
