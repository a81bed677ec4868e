/*
 * Builds the two filters that both add commands apply to the select-elements browser, so that
 * already linked requirements and the dialog's own requirement are excluded. One filter applies to
 * elements and the other to packages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Filter builder/template for the Select dialog,
    /// used in the commands <see cref="RequirementDialogAddContainedRequirementCommand"/> and <see cref="RequirementDialogAddContainedInRequirementCommand"/>.
    /// </summary>
    internal static class RequirementDialogSelectDialogFilterBuilder
    {
        /// <summary>
        /// Build a list of filters to filter the select dialog content depending on the contained and containedIn requirements.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="RequirementDialogModel"/></param>
        /// <returns>A list of filters</returns>
        internal static IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // Throws if any entry lacks a TargetRequirement or a SourceRequirement, or if that
            // requirement lacks an EntityId.
            List<string> containedIds = contextViewModel.Contained.Select(view => view.TargetRequirement.EntityId.Id).ToList();
            List<string> containedInIds = contextViewModel.ContainedIn.Select(view => view.SourceRequirement.EntityId.Id).ToList();

            // With Contained ids a and b, no ContainedIn ids and dialog id c, the result is
            // "a|b||c". An empty list leaves an empty segment, and a null dialog EntityId leaves a
            // trailing empty one.
            string requirementIdsToExclude = String.Join("|", new string[] { String.Join("|", containedIds), String.Join("|", containedInIds), String.Join("|", new[] { contextViewModel.EntityId == null ? String.Empty : contextViewModel.EntityId.Id }) });

            // The "Requirement?" prefix is joined in front of the same pipe-separated id list.
            string nonPackagesFilterParam = $"Requirement?{requirementIdsToExclude}";

            Filter ignoredHierarchyFilter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CollectionName = "*" };

            CombinedCondition ignoredHierarchyCondition = new CombinedCondition();
            ignoredHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Requirement",
            });
            // The negated check is joined by AND to the stereotype check, which is added first.
            ignoredHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = nonPackagesFilterParam,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            ignoredHierarchyFilter.Condition = ignoredHierarchyCondition;

            Filter nonPackageFilter = new Filter() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };

            CombinedCondition nonPackageCondition = new CombinedCondition();
            nonPackageCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            // The type-pattern conditions go between the package check and the OR'd Requirement
            // check. Each condition combines with the one before it, so this order matters.
            nonPackageCondition.AddTypeFilterPatternSubConditions(contextViewModel);
            nonPackageCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            // The negated id check is ANDed last, so even an element of an allowed type fails when
            // its id is in the exclude list.
            nonPackageCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "ElementHasIdIn",
                Param = requirementIdsToExclude,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            nonPackageFilter.Condition = nonPackageCondition;

            return new Filter[] { nonPackageFilter, ignoredHierarchyFilter };
        }
    }
}
