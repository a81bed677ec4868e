/*
 * Factory extensions build RiaFilter conditions for element queries, and each one sets a
 * PredicateType name, an optional Param, a Negate flag and the operator that joins it to the
 * previous condition. Multi-value parameters are flattened into a single Param string, with
 * element ids joined by "|" and stereotype names by ",".
 * InitIsElementInPatternHierarchyCombinedCondition nests two of these predicates inside one
 * CombinedCondition with their own operators.
 */
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters
{
	public static class ConditionExtensions
	{
        /// <summary>
        /// Separators used to flatten multi-value parameters into Param: commas for stereotype
        /// names, pipes for element ids.
        /// </summary>
        private const string CommaSeparator = ",";
        private const string ElementIdJoinSeparator = "|";

        /// <summary>
        /// The numeric id is turned into its string form, e.g. 42 becomes "42", and the string
        /// overload builds the condition.
        /// </summary>
        public static PredicateCondition InitElementHasIdInPredicateCondition(this long elementId, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            return InitElementHasIdInPredicateCondition(elementId.ToString(), negate, combinationOperatorToPreviousCondition);
        }
        public static PredicateCondition InitElementHasIdInPredicateCondition(this string elementId, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = elementId, Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        public static PredicateCondition InitElementHasIdsInPredicateCondition(this IEnumerable<string> elementIds, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            // Joins the ids into a single ElementHasIdIn parameter, e.g. {"12","34"} gives
            // "12|34"; an empty sequence gives an empty Param, and a null sequence throws
            // ArgumentNullException from String.Join.
            return InitElementHasIdInPredicateCondition(String.Join(ElementIdJoinSeparator, elementIds), negate, combinationOperatorToPreviousCondition);
        }

        public static PredicateCondition InitHasStereoTypeOrSubStereoTypeByNamePredicateCondition(this string stereoTypeName, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "HasStereoTypeOrSubStereoTypeByName", Param = stereoTypeName, Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        public static CombinedCondition InitIsElementInPatternHierarchyCombinedCondition(this string contextEntityId)
        {
            // Whitespace-only ids are rejected too, with ArgumentNullException rather than
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(contextEntityId))
            {
                throw new ArgumentNullException(nameof(contextEntityId));
            }

            CombinedCondition combinedCondition = new CombinedCondition();
            // The combined condition as a whole is joined to its predecessor with OR.
            combinedCondition.CombinationOperatorToPreviousCondition = Operator.OR;
            // First sub-condition: a negated IsOfType check for the Pattern entity type, using the
            // default AND operator.
            combinedCondition.AddSubCondition(InitIsOfTypePredicateCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", true));
            // Second sub-condition: the pattern hierarchy check for the context id, joined to the
            // first with XOR.
            combinedCondition.AddSubCondition(InitIsElementInPatternHierarchyPredicateCondition(contextEntityId, false, Operator.XOR));
            return combinedCondition;
        }

        public static PredicateCondition InitIsElementInPatternHierarchyPredicateCondition(this string elementId, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "IsElementInPatternHierarchy", Param = elementId, Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        public static PredicateCondition InitIsOfTypePredicateCondition(this string predicateEntityType, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "IsOfType", Param = predicateEntityType, Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        /// <summary>
        /// Extends bool so the negate flag is the receiver; no Param is set.
        /// </summary>
        public static PredicateCondition InitIsTemplateOrganizationPredicateCondition(this bool negate, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "IsTemplateOrganization", Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        public static PredicateCondition InitIsTemplateProjectPredicateCondition(this bool negate, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "IsTemplateProject", Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        /// <summary>
        /// Not an extension method; Param stays null unless stereotype names are given.
        /// </summary>
        public static PredicateCondition InitAnyElementInHierarchyHasFormForEditOfElementsPredicateCondition(string validStereoTypeNames = null, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var propertyConditionStereoType = new PredicateCondition { Param = validStereoTypeNames, PredicateType = "AnyElementInHierarchyHasFormForEditOfElements", Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }

        /// <summary>
        /// Same shape as the hierarchy variant above, but with the IsFormForEditOfElements
        /// predicate type.
        /// </summary>
        public static PredicateCondition InitIsFormForEditOfElementsPredicateCondition(string validStereoTypeNames = null, bool negate = false, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            var predicate = new PredicateCondition { Param = validStereoTypeNames, PredicateType = "IsFormForEditOfElements", Negate = negate, CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };

            return predicate;
        }

        public static PredicateCondition InitStereoTypeIsOrIsChildByName(this IEnumerable<string> stereoTypeNames, Operator combinationOperatorToPreviousCondition = Operator.AND)
        {
            // Negate is not set here, so it keeps the PredicateCondition default; names are
            // comma-joined, e.g. {"A","B"} gives "A,B".
            var propertyConditionStereoType = new PredicateCondition { PredicateType = "StereoTypeIsOrIsChildByName", Param = string.Join(CommaSeparator, stereoTypeNames), CombinationOperatorToPreviousCondition = combinationOperatorToPreviousCondition };
            return propertyConditionStereoType;
        }
    }
}
