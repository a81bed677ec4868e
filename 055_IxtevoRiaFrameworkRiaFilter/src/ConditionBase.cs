/*
 * Base of every filter condition. It defines the XML element and attribute names shared by all
 * condition types, the operator that joins a condition to its previous sibling, and the dispatch
 * that builds a condition from an XML node. TryGetCondition maps the element name to a
 * ConditionType and calls the matching internal constructor. That constructor then uses the
 * sibling and child helpers here to find its combination operator and any nested conditions.
 * Writing goes the other way through the abstract AppendToXml, which each subclass implements by
 * appending itself under a parent element or the document.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    using System;

    public abstract class ConditionBase
    {
        /// <summary>
        /// Element and attribute names used in the XML form; TYPE and COMBINATION_OPERATOR_TYPE
        /// hold the same text.
        /// </summary>
        public const string TYPE = "Type";

        public const string COMBINATION_OPERATOR_TYPE = "Type";

        public const string PROPERTY_NAME = "PropertyName";

        public const string PARAM = "Param";

        public const string COMBINATION_OPERATOR = "CombinationOperator";

        public const string NAVIGATION_PATH = "NavigationPath";

        public const string NEGATE = "Negate";

        public const string CONDITION_KIND = "ConditionKind";

        public const string PROPERTY_KIND = "PropertyKind";

        public const string PROPERTY_TYPE_KIND = "PropertyTypeKind";

        public const string SQL_OPERATOR = "SqlOperator";

        public const string OPERATOR = "Operator";

        public const string SQL_AGGREGATE_FUNCTION = "SqlAggregateFunction";

        public const string CALCULATED_PROPERTY_FULLTYPENAME = "CalculatedPropertyFullTypeName";

        public const string CALCULATED_PROPERTY_GENERICPROPERTYTARGETTYPEFULLTYPENAME = "CalculatedPropertyGenericPropertyTargetTypeFullTypeName";

        public const string CONTEXTENTITY_FULLTYPENAME = "ContextEntityFullTypeName";

        public const string LOCALIZATIONKEY = "LocalizationKey";

        public const string ENUMTYPENAME = "EnumTypeName";

        /// <summary>
        /// Set from the CombinationOperator element before this condition when parsed. It is
        /// written only when the condition is not the first under its parent.
        /// </summary>
        public Operator CombinationOperatorToPreviousCondition { get; set; }

        public static bool TryGetCondition(XmlNode conditionAsXml, out ConditionBase condition)
        {
            condition = null;
            if (conditionAsXml == null)
            {
                return false;
            }

            // The element name must match a ConditionType member exactly, because this TryParse
            // overload is case-sensitive. Any other node, such as whitespace, a comment or Param,
            // returns false.
            if (!Enum.TryParse(conditionAsXml.Name, out ConditionType conditionType))
            {
                return false;
            }

            // Any ConditionType value without a case below leaves condition null, and the method
            // returns false. Exceptions from a constructor, such as one for an incomplete node,
            // are not caught here and reach the caller.
            switch (conditionType)
            {
                case ConditionType.PredicateCondition:
                    condition = new PredicateCondition(conditionAsXml);
                    break;
                case ConditionType.QueryCondition:
                    condition = new QueryCondition(conditionAsXml);
                    break;
                case ConditionType.CombinedCondition:
                    condition = new CombinedCondition(conditionAsXml);
                    break;
                case ConditionType.SubQueryCondition:
                    condition = new SubQueryCondition(conditionAsXml);
                    break;
                case ConditionType.SqlCondition:
                    condition = new SqlCondition(conditionAsXml);
                    break;
                case ConditionType.UserQueryCondition:
                    condition = new UserQueryCondition(conditionAsXml);
                    break;
                case ConditionType.EditorQueryCondition:
                    condition = new EditorQueryCondition(conditionAsXml);
                    break;
                case ConditionType.EditingDateQueryCondition:
                    condition = new EditingDateQueryCondition(conditionAsXml);
                    break;
                case ConditionType.EditingUserQueryCondition:
                    condition = new EditingUserQueryCondition(conditionAsXml);
                    break;
                case ConditionType.DetailQueryCountCondition:
                    condition = new DetailQueryCountCondition(conditionAsXml);
                    break;
                case ConditionType.HierarchicalQueryCondition:
                    condition = new HierarchicalQueryCondition(conditionAsXml);
                    break;
                case ConditionType.UserGroupQueryCondition:
                    condition = new UserGroupQueryCondition(conditionAsXml);
                    break;
            }

            return condition != null;
        }

        /// <summary>
        /// Returns null when the first node read is not a known condition. Malformed XML throws
        /// from the reader, and constructor exceptions pass through as in TryGetCondition.
        /// </summary>
        public static ConditionBase Parse(string conditionAsString)
        {
            TryGetCondition(
                new XmlDocument().ReadNode(new XmlTextReader(new StringReader(conditionAsString))),
                out var condition);
            return condition;
        }

        /// <summary>
        /// Walks forward over siblings until one is named after a ConditionType, remembering the
        /// last CombinationOperator passed on the way. Example: for the siblings A, whitespace,
        /// CombinationOperator, B, starting at A yields B and that operator. If no condition
        /// follows, nextConditionNode is null while combinationOperatorNode may still hold a
        /// trailing operator.
        /// </summary>
        internal void GetNextConditionNode(XmlNode currentNode, out XmlNode nextConditionNode, out XmlNode combinationOperatorNode)
        {
            nextConditionNode = null;
            combinationOperatorNode = null;
            while (nextConditionNode == null && currentNode != null && currentNode.NextSibling != null)
            {
                currentNode = currentNode.NextSibling;

                if (currentNode.Name == COMBINATION_OPERATOR)
                {
                    combinationOperatorNode = currentNode;
                }

                if (Enum.IsDefined(typeof(ConditionType), currentNode.Name))
                {
                    nextConditionNode = currentNode;
                }
            }
        }

        /// <summary>
        /// Same walk as the overload above without tracking operators; returns null when no later
        /// sibling is a condition.
        /// </summary>
        internal XmlNode GetNextConditionNode(XmlNode currentNode)
        {
            while (currentNode != null && currentNode.NextSibling != null)
            {
                currentNode = currentNode.NextSibling;

                if (Enum.IsDefined(typeof(ConditionType), currentNode.Name))
                {
                    return currentNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks back from the condition and skips only XmlWhitespace nodes, which exist when the
        /// document was loaded with PreserveWhitespace. A comment or any other node in between
        /// means no operator is found, and null is returned.
        /// </summary>
        internal XmlNode GetCombinationOperatorToPreviousCondition(XmlNode currentNode)
        {
            if (currentNode != null)
            {
                XmlNode previousNode = currentNode.PreviousSibling;

                while (previousNode is XmlWhitespace)
                {
                    previousNode = previousNode.PreviousSibling;
                }

                if (previousNode != null && previousNode.Name == COMBINATION_OPERATOR)
                {
                    return previousNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Yields the direct children whose names are ConditionType members, lazily and in document
        /// order, so Param, CombinationOperator and whitespace nodes are dropped. currentNode must
        /// not be null.
        /// </summary>
        internal IEnumerable<XmlNode> GetChildConditions(XmlNode currentNode)
        {
            return currentNode.ChildNodes.Where(x => Enum.IsDefined(typeof(ConditionType), x.Name));
        }

        /// <summary>
        /// Each implementation appends an optional CombinationOperator and then its own element to
        /// parentElement, or to the document itself when parentElement is null.
        /// </summary>
        internal abstract void AppendToXml(XmlDocument document, XmlElement parentElement);
    }
}
