/*
 * Builds stereotype filters and predicate conditions for the RiaFramework filter model. Every
 * Filter returned here comes from FilterExtensions.InitStereoTypeFilter, so it has the IStereoType
 * context type and the "*" collection, and then receives a condition made here. Conditions are
 * PredicateCondition objects whose PredicateType is one of the predicate name fields below and
 * whose Param is either a "|"-joined list of context kinds or a comma-joined list of stereotype
 * names. The list-returning methods combine several predicates in a CombinedCondition, where the
 * first predicate has no operator and later ones are joined with AND. All predicate creation
 * funnels through the private GetPredicate.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters
{
    public static class StereoTypeFilterHelper
    {
        /// <summary>
        /// Interpolating enum values yields their member names, so these fields hold "|"-separated
        /// context kind lists such as Global|Organization; they are used as Param for the
        /// global-context predicate.
        /// </summary>
        public static readonly string GlobalAndOrganization = $"{StereoTypeContextKind.Global}|{StereoTypeContextKind.Organization}";
        public static readonly string GlobalAndProject = $"{StereoTypeContextKind.Global}|{StereoTypeContextKind.Project}";
        public static readonly string AllGlobal = $"{StereoTypeContextKind.Global}|{StereoTypeContextKind.Project}|{StereoTypeContextKind.Organization}";
        /// <summary>
        /// These five strings are the PredicateType names written into the conditions; they are
        /// static readonly fields, not constants.
        /// </summary>
        public static readonly string StereoTypeNotInHierarchyOfByNamePredicate = "StereoTypeNotInHierarchyOfByName";
        public static readonly string StereoTypeNotInHierarchyOfByNameWithCachePredicate = "StereoTypeNotInHierarchyOfByNameWithCache";
        public static readonly string StereoTypeHasGlobalContextPredicate = "StereoTypeHasGlobalContext";
        public static readonly string StereoTypeHasContextPredicate = "StereoTypeHasContext";
        public static readonly string StereoTypeIsOrIsChildByNamePredicate = "StereoTypeIsOrIsChildByName";

        //Project context should see project and global
        public static CombinedCondition AddPredicateForProjectContextGlobalStereoTypes(this CombinedCondition combinedCondition, Operator predicateOperator = Operator.UNDEFINED)
        {
            combinedCondition.AddSubCondition(GetStereoTypeHasGlobalContextPredicate(GlobalAndProject, false, predicateOperator: predicateOperator));
            return combinedCondition;
        }

        #region StereoTypeFilters

        /// <summary>
        /// Artifact and artifact-relationship filters use the StereoTypeHasContext predicate for
        /// the global filter, whereas the two-argument GetStereoTypeFilters uses
        /// StereoTypeHasGlobalContext.
        /// </summary>
        public static IList<Filter> GetArtifactStereoTypeFilters(string globalStereoTypeFilter)
        {
            return GetStereoTypeFilters(CoreViewDatas.Constants.StereoTypeFilters.NotAvailableHierarchyStereoTypesForArtifact, globalStereoTypeFilter, StereoTypeHasContextPredicate);
        }

        public static IList<Filter> GetArtifactRelationshipStereoTypeFilters(string globalStereoTypeFilter)
        {
            return GetStereoTypeFilters(CoreViewDatas.Constants.StereoTypeFilters.NotAvailableHierarchyStereoTypesForArtifactRelationship, globalStereoTypeFilter, StereoTypeHasContextPredicate);
        }

        /// <summary>
        /// Extension filters use the cache-named exclusion predicate together with
        /// StereoTypeHasGlobalContext.
        /// </summary>
        public static IList<Filter> GetExtensionStereoTypeFilters(string globalStereoTypeFilter)
        {
            return GetStereoTypeFiltersWithPredicateCache(CoreViewDatas.Constants.StereoTypeFilters.NotAvailableHierarchyStereoTypesForExtension, globalStereoTypeFilter);
        }

        public static IList<Filter> GetStereoTypeFilters(IList<string> notAvailableHierarchyStereoTypes, string globalStereoTypeFilter)
        {
            return GetStereoTypeFilters(notAvailableHierarchyStereoTypes, globalStereoTypeFilter, StereoTypeHasGlobalContextPredicate);
        }

        public static IList<Filter> GetStereoTypeFiltersWithPredicateCache(IList<string> notAvailableHierarchyStereoTypes, string globalStereoTypeFilter)
        {
            return GetStereoTypeFiltersWithPredicateCache(notAvailableHierarchyStereoTypes, globalStereoTypeFilter, StereoTypeHasGlobalContextPredicate);
        }

        /// <summary>
        /// Returns a one-element list whose condition first excludes the named hierarchies. For
        /// ["A","B"], "Global|Project" and StereoTypeHasContext, the result is a
        /// NotInHierarchyOfByName predicate with Param "A,B", followed by a StereoTypeHasContext
        /// predicate with Param "Global|Project" joined by AND.
        /// </summary>
        public static IList<Filter> GetStereoTypeFilters(IList<string> notAvailableHierarchyStereoTypes, string globalStereoTypeFilter, string globalStereoTypeFilterPredicate)
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            var stereoTypeFilter = new CombinedCondition();
            stereoTypeFilter.AddSubCondition(GetStereoTypeNotInHierarchyOfByNamePredicate(notAvailableHierarchyStereoTypes, false));

            // An empty global filter or an empty predicate name drops the second predicate,
            // leaving only the exclusion.
            if (!string.IsNullOrEmpty(globalStereoTypeFilter) && !string.IsNullOrEmpty(globalStereoTypeFilterPredicate))
            {
                stereoTypeFilter.AddSubCondition(GetPredicate(globalStereoTypeFilterPredicate, globalStereoTypeFilter, false, Operator.AND));
            }

            filter.Condition = stereoTypeFilter;

            return new List<Filter> { filter };
        }

        /// <summary>
        /// Identical in shape to GetStereoTypeFilters; only the first predicate's name differs, and
        /// it is resolved to the private list overload because the argument is an IList.
        /// </summary>
        public static IList<Filter> GetStereoTypeFiltersWithPredicateCache(IList<string> notAvailableHierarchyStereoTypes, string globalStereoTypeFilter, string globalStereoTypeFilterPredicate)
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            var stereoTypeFilter = new CombinedCondition();
            stereoTypeFilter.AddSubCondition(GetStereoTypeNotInHierarchyOfByNamePredicateWithPredicateCache(notAvailableHierarchyStereoTypes, false));

            if (!string.IsNullOrEmpty(globalStereoTypeFilter) && !string.IsNullOrEmpty(globalStereoTypeFilterPredicate))
            {
                stereoTypeFilter.AddSubCondition(GetPredicate(globalStereoTypeFilterPredicate, globalStereoTypeFilter, false, Operator.AND));
            }

            filter.Condition = stereoTypeFilter;

            return new List<Filter> { filter };
        }

        /// <summary>
        /// Up to three predicates are combined: the whitelist inclusion (always added, even for an
        /// empty list, which gives Param ""), the global-context predicate when a filter string is
        /// given, and the blacklist exclusion only when the blacklist has entries. Both later
        /// predicates are joined with AND.
        /// </summary>
        public static IList<Filter> GetWhiteListStereoTypeFilters(IList<string> organizationWhitelistStereoTypeHierarchies, IList<string> organizationBlacklistStereoTypeHierarchies, string globalStereoTypeFilter)
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            var stereoTypeFilter = new CombinedCondition();

            stereoTypeFilter.AddSubCondition(GetStereoTypeIsOrIsChildByNamePredicate(organizationWhitelistStereoTypeHierarchies, false));
            if (!string.IsNullOrEmpty(globalStereoTypeFilter))
            {
                stereoTypeFilter.AddSubCondition(GetStereoTypeHasGlobalContextPredicate(globalStereoTypeFilter, false, Operator.AND));
            }

            if (organizationBlacklistStereoTypeHierarchies.Count > 0)
            {
                stereoTypeFilter.AddSubCondition(GetStereoTypeNotInHierarchyOfByNamePredicate(organizationBlacklistStereoTypeHierarchies, false, Operator.AND));
            }

            filter.Condition = stereoTypeFilter;
            return new List<Filter> { filter };
        }

        /// <summary>
        /// Despite the name, the condition comes from GetPredicateForAllGlobalStereoTypes, which
        /// passes GlobalAndProject and not AllGlobal.
        /// </summary>
        public static Filter GetFilterForAllGlobalStereoTypes()
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            filter.Condition = GetPredicateForAllGlobalStereoTypes();

            return filter;
        }

        public static Filter GetFilterForProjectContextGlobalStereoTypes()
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            filter.Condition = GetPredicateForProjectContextGlobalStereoTypes();

            return filter;
        }

        public static Filter GetFilterForOrganizationContextGlobalStereoTypes()
        {
            var filter = FilterExtensions.InitStereoTypeFilter();

            filter.Condition = GetPredicateForOrganizationContextGlobalStereoTypes();

            return filter;
        }

        /// <summary>
        /// Returns the same Param, GlobalAndProject, as
        /// GetPredicateForProjectContextGlobalStereoTypes.
        /// </summary>
        public static PredicateCondition GetPredicateForAllGlobalStereoTypes(Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetStereoTypeHasGlobalContextPredicate(GlobalAndProject, false, predicateOperator: predicateOperator);
        }

        public static PredicateCondition GetPredicateForProjectContextGlobalStereoTypes(Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetStereoTypeHasGlobalContextPredicate(GlobalAndProject, false, predicateOperator: predicateOperator);
        }

        /// <summary>
        /// Only the organization variant uses GlobalAndOrganization.
        /// </summary>
        public static PredicateCondition GetPredicateForOrganizationContextGlobalStereoTypes(Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetStereoTypeHasGlobalContextPredicate(GlobalAndOrganization, false, predicateOperator: predicateOperator);
        }

        private static PredicateCondition GetStereoTypeIsOrIsChildByNamePredicate(IList<string> stereoTypeHierarchies, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetPredicate(StereoTypeIsOrIsChildByNamePredicate, JoinStrings(stereoTypeHierarchies), negate, predicateOperator);
        }

        /// <summary>
        /// StereoTypeNotInHierarchyOfByName, Predicate in StereoTypeFilter filters. It negates
        /// the selected stereotypes and in the selected stereotypes all the descending
        /// stereotypes.
        /// </summary>
        public static PredicateCondition GetStereoTypeNotInHierarchyOfByNamePredicate(IList<string> stereoTypeHierarchies, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetPredicate(StereoTypeNotInHierarchyOfByNamePredicate, JoinStrings(stereoTypeHierarchies), negate, predicateOperator);
        }

        /// <summary>
        /// StereoTypeNotInHierarchyOfByNameWithCache, Predicate in StereoTypeFilter filters. It negates
        /// the selected stereotypes and in the selected stereotypes all the descending
        /// stereotypes.
        /// </summary>
        public static PredicateCondition GetStereoTypeNotInHierarchyOfByNamePredicateWithPredicateCache(string rootStereoType, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetPredicate(StereoTypeNotInHierarchyOfByNameWithCachePredicate, rootStereoType, negate, predicateOperator);
        }

        private static PredicateCondition GetStereoTypeNotInHierarchyOfByNamePredicateWithPredicateCache(IList<string> stereoTypeHierarchies, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetPredicate(StereoTypeNotInHierarchyOfByNameWithCachePredicate, JoinStrings(stereoTypeHierarchies), negate, predicateOperator);
        }

        public static PredicateCondition GetStereoTypeHasGlobalContextPredicate(string param, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            return GetPredicate(StereoTypeHasGlobalContextPredicate, param, negate, predicateOperator);
        }
        #endregion

        /// <summary>
        /// Negate is always set explicitly. CombinationOperatorToPreviousCondition is assigned only
        /// when an operator other than UNDEFINED is given, so a first predicate or a caller passing
        /// no operator keeps the PredicateCondition's own default.
        /// </summary>
        private static PredicateCondition GetPredicate(string predicateName, string param, bool negate, Operator predicateOperator = Operator.UNDEFINED)
        {
            var stereoTypePredicate = new PredicateCondition
            {
                PredicateType = predicateName,
                Param = param,
                Negate = negate
            };

            if (predicateOperator != Operator.UNDEFINED)
            {
                stereoTypePredicate.CombinationOperatorToPreviousCondition = predicateOperator;
            }

            return stereoTypePredicate;
        }

        /// <summary>
        /// Joins with commas by default, so ["A","B"] becomes "A,B" and an empty list becomes an
        /// empty string.
        /// </summary>
        private static string JoinStrings(IList<string> stereoTypeHierarchies, string separator = ",")
        {
            return string.Join(separator, stereoTypeHierarchies);
        }
    }
}
