using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;

    /// <summary>
    /// Methods extension for context specific <see cref="Pattern"/>.
    /// </summary>
    public static class PatternExtensions
    {
        /// <summary>
        /// SQL LIKE wildcard appended to a hierarchical owner id to match that element and
        /// everything below it.
        /// </summary>
        private const string HierarchyChar = "%";
        private const string HierarchicalOwnerIdProperty = "HierarchicalOwnerId";
        private const string IsPatternContextProperty = "IsPatternContext";

        /// <summary>
        /// Returns a collection of patterns, which are assignable to the instance model using the specified context element.
        /// </summary>
        /// <param name="riaSession">The current RIA session</param>
        /// <param name="contextProjectOrOrganization">The context <see cref="IElement"/> to check on.</param>
        /// <param name="queryCommandPatternsOnly">Defines whether only wizard based pattern or all patterns should be queried.</param>
        /// <returns>An <see cref="IList{T}"/> instance.</returns>
        public static IList<Pattern> GetContextPatterns(this RiaSession riaSession, IElement contextProjectOrOrganization, bool queryCommandPatternsOnly = false)
        {
            // Only the session is mandatory; a null context yields an empty list, as in the
            // NHibernate overload.
            if (riaSession == null)
            {
                throw new ArgumentNullException(nameof(riaSession));
            }

            if (contextProjectOrOrganization == null)
            {
                return new List<Pattern>();
            }

            ISession session = riaSession.GetNHibernateSession();
            return session.GetContextPatterns(contextProjectOrOrganization, queryCommandPatternsOnly);
        }

        /// <summary>
        /// Returns a collection of patterns, which are assignable to the instance model using the specified context element.
        /// </summary>
        /// <param name="nhSession">The NHibernate session</param>
        /// <param name="contextProjectOrOrganization">The context <see cref="IElement"/> to check on.</param>
        /// <param name="queryCommandPatternsOnly">Defines whether only wizard based pattern or all patterns should be queried.</param>
        /// <returns>An <see cref="IList{T}"/> instance.</returns>
        public static IList<Pattern> GetContextPatterns(this ISession nhSession, IElement contextProjectOrOrganization, bool queryCommandPatternsOnly = false)
        {
            if (nhSession == null)
            {
                throw new ArgumentNullException(nameof(nhSession));
            }

            if (contextProjectOrOrganization == null)
            {
                return new List<Pattern>();
            }

            // Starts with all project and extension patterns below the context's hierarchy prefix.
            ICriteria queryPatternCriteria = nhSession.GetPatternCriteria(contextProjectOrOrganization.HierarchicalOwnerId, queryCommandPatternsOnly);

            // For an organization, patterns owned by child organizations or projects are cut out
            // with NOT LIKE prefixes, so only patterns at the organization level itself remain.
            // Example: context "1.2." with project "1.2.5." keeps "1.2.7." but drops "1.2.5.3.".
            Organization organization = contextProjectOrOrganization as Organization;
            if (organization != null)
            {
                foreach (Organization childOrganization in organization.ChildOrganizations)
                {
                    queryPatternCriteria.Add(GetHierarchicalOwnerIdCriteria(childOrganization.HierarchicalOwnerId, false));
                }

                foreach (Project project in organization.Projects)
                {
                    queryPatternCriteria.Add(GetHierarchicalOwnerIdCriteria(project.HierarchicalOwnerId, false));
                }
            }

            return queryPatternCriteria
                .List<Pattern>();
        }

        /// <summary>
        /// Returns a collection of extension patterns as <see cref="ExtensionPatternInfo"/>, which are assignable to the instance model using the specified context element.
        /// </summary>
        /// <param name="riaSession">The current RIA session</param>
        /// <param name="contextProjectOrOrganization">The context <see cref="IElement"/> to check on.</param>
        /// <param name="queryCommandPatternsOnly">Defines whether only wizard based pattern or all patterns should be queried.</param>
        /// <returns>An <see cref="IList{T}"/> instance.</returns>
        public static IList<ExtensionPatternInfo> GetContextExtensionPatternInfos(this RiaSession riaSession, IElement contextProjectOrOrganization, bool queryCommandPatternsOnly = false)
        {
            if (riaSession == null)
            {
                throw new ArgumentNullException(nameof(riaSession));
            }

            if (contextProjectOrOrganization == null)
            {
                return new List<ExtensionPatternInfo>();
            }

            ISession session = riaSession.GetNHibernateSession();
            return session.GetContextExtensionPatternInfos(contextProjectOrOrganization, queryCommandPatternsOnly);
        }

        /// <summary>
        /// Returns a collection of extension patterns as <see cref="ExtensionPatternInfo"/>, which are assignable to the instance model using the specified context element.
        /// </summary>
        /// <param name="nhSession">The NHibernate session</param>
        /// <param name="contextProjectOrOrganization">The context <see cref="IElement"/> to check on.</param>
        /// <param name="queryCommandPatternsOnly">Defines whether only wizard based pattern or all patterns should be queried.</param>
        /// <returns>An <see cref="IList{T}"/> instance.</returns>
        public static IList<ExtensionPatternInfo> GetContextExtensionPatternInfos(this ISession nhSession, IElement contextProjectOrOrganization, bool queryCommandPatternsOnly = false)
        {
            if (nhSession == null)
            {
                throw new ArgumentNullException(nameof(nhSession));
            }

            if (contextProjectOrOrganization == null)
            {
                return new List<ExtensionPatternInfo>();
            }

            // Placeholders {0}, {1} and {2} of the query are the escaped owner id prefix, the
            // organization exclusion filter and the command filter; both filters end with AND or
            // are empty, so the WHERE clause stays valid either way.
            string contextExtensionPatternExclusionFilter = GetContextExtensionPatternExclusionFilter(contextProjectOrOrganization);
            string applyPatternCommandFilter = GetApplyPatternCommandFilter(queryCommandPatternsOnly);
            string query = string.Format(extensionPatternQueryString, EscapeSqlLiteral(contextProjectOrOrganization.HierarchicalOwnerId), contextExtensionPatternExclusionFilter, applyPatternCommandFilter);
            return nhSession.CreateSQLQuery(query)
                .SetResultTransformer(NHibernate.Transform.Transformers.AliasToBean<ExtensionPatternInfo>())
                .List<ExtensionPatternInfo>();
        }

        /// <summary>
        /// Returns a trailing-AND fragment so it can be spliced between other conditions; empty
        /// when all patterns are wanted.
        /// </summary>
        private static string GetApplyPatternCommandFilter(bool queryCommandPatternsOnly)
        {
            if (!queryCommandPatternsOnly)
            {
                return string.Empty;
            }

            return $"[pattern].[ApplyCommandIsTopLevelCommandInContextMenu] = 1 AND";
        }

        /// <summary>
        /// Built once in the static constructor because only the context-dependent parts change per
        /// call.
        /// </summary>
        private static readonly string extensionPatternQueryString;
        /// <summary>
        /// Query for Extension Patterns, we use a common table expression and join it with the desired value, e.g. the context element or context element stereotype.
        /// </summary>
        static PatternExtensions()
        {
            StringBuilder extensionPatternQuery = new StringBuilder();
            extensionPatternQuery.AppendLine("WITH [patternQuery] AS (");
            extensionPatternQuery.AppendLine("SELECT");
            extensionPatternQuery.AppendLine("[patternElement].[IElementID] AS [PatternId],");
            extensionPatternQuery.AppendLine("[patternElement].[Name] AS [PatternName],");
            extensionPatternQuery.AppendLine("[contextElement].[IElementID] AS [ContextElementId],");
            extensionPatternQuery.AppendLine("[contextElement].[Name] AS [ContextElementName],");
            extensionPatternQuery.AppendLine("[contextElementStereoType].[IStereoTypeID] AS [ContextElementStereoTypeId],");
            extensionPatternQuery.AppendLine("[contextElementStereoType].[Name] AS [ContextElementStereoTypeName],");
            // Counts context elements per pattern; the outer SELECT keeps only patterns with
            // exactly one context element, so a pattern with two marked contexts is left out
            // entirely.
            extensionPatternQuery.AppendLine("COUNT([contextElement].IElementID) OVER (PARTITION BY [pattern].[PatternID]) AS [ContextElementCount]");
            extensionPatternQuery.AppendLine($"FROM [Pattern] AS [pattern]");
            extensionPatternQuery.AppendLine($"JOIN [IElement] AS [patternElement] ON [pattern].[PatternID] = [patternElement].[IElementID]");
            extensionPatternQuery.AppendLine($"JOIN [IElement] AS [contextElement] ON [contextElement].[OwnerID] = [pattern].[PatternID]");
            extensionPatternQuery.AppendLine($"JOIN [IProperty] AS [contextElementProperty] ON [contextElementProperty].[ParentID] = [contextElement].[IElementID]");
            extensionPatternQuery.AppendLine($"JOIN [IPropertyType] AS [contextElementPropertyType] ON [contextElementPropertyType].[IPropertyTypeID] = [contextElementProperty].[PropertyTypeID]");
            extensionPatternQuery.AppendLine($"JOIN [IStereoType] AS [contextElementStereoType] ON [contextElementStereoType].[IStereoTypeID] = [contextElement].[StereoTypeID]");
            // Prefix match on the hierarchical owner id, same rule as
            // GetHierarchicalOwnerIdCriteria with inHierarchy true.
            extensionPatternQuery.AppendLine("WHERE [patternElement].[HierarchicalOwnerId] LIKE '{0}%' AND");
            extensionPatternQuery.AppendLine("{1}");
            extensionPatternQuery.AppendLine("{2}");
            extensionPatternQuery.AppendLine($"[pattern].[PatternKind] IN ({(long)PatternKind.Extension}, {(long)PatternKind.RefinementAndExtention}) AND");
            // A context element counts only when it carries the IsPatternContext property set to
            // true.
            extensionPatternQuery.AppendLine($"[contextElementPropertyType].[Name] = '{IsPatternContextProperty}' AND");
            extensionPatternQuery.AppendLine($"[contextElementProperty].[ValueAsBool] = 1");
            extensionPatternQuery.AppendLine(")");
            extensionPatternQuery.AppendLine("SELECT [query].[PatternId], [query].[ContextElementStereoTypeId]");
            extensionPatternQuery.AppendLine("FROM [patternQuery] [query] WHERE [query].[ContextElementCount] = 1;");
            extensionPatternQueryString = extensionPatternQuery.ToString();
        }

        #region GetContextPatterns Helpers

        private static ICriteria GetPatternCriteria(this ISession nhSession, string hierarchicalOwnerId, bool queryCommandPatternsOnly = false)
        {
            // Unlike the extension query, this admits ProjectPattern and ExtensionPattern but not
            // ProxyExtensionPattern.
            Junction patternTypeFilter = Restrictions.Disjunction()
                .Add(Restrictions.Eq(nameof(Pattern.PatternKind), PatternKind.Refinement))
                .Add(Restrictions.Eq(nameof(Pattern.PatternKind), PatternKind.Extension));

            ICriteria patternCriteria = nhSession.CreateCriteria(typeof(Pattern))
                .Add(GetHierarchicalOwnerIdCriteria(hierarchicalOwnerId))
                .Add(patternTypeFilter);

            if (queryCommandPatternsOnly)
            {
                patternCriteria
                    .Add(Restrictions.Eq(nameof(Pattern.ApplyCommandIsTopLevelCommandInContextMenu), true));
            }

            return patternCriteria;
        }

        /// <summary>
        /// inHierarchy true matches the id and all descendants; false excludes exactly that
        /// subtree.
        /// </summary>
        private static AbstractCriterion GetHierarchicalOwnerIdCriteria(string hierarchicalOwnerId, bool inHierarchy = true)
        {
            if (inHierarchy)
            {
                return Restrictions.Like(HierarchicalOwnerIdProperty, hierarchicalOwnerId + HierarchyChar);
            }

            return Restrictions.Not(Restrictions.Like(HierarchicalOwnerIdProperty, hierarchicalOwnerId + HierarchyChar));
        }

        private static string GetContextExtensionPatternExclusionFilter(IElement contextProjectOrOrganization)
        {
            Organization organization = contextProjectOrOrganization as Organization;
            if (organization == null)
            {
                return string.Empty;
            }

            // Extension patterns are defined to be used within a single context only
            // The context stereotype will be used for applying of extension patterns
            // Exclude Extension Pattern context types, if there are projects in the organization structure of the context organization
            IList<string> organizationStructureHierarchy = new List<string>();
            // Only direct owned projects and organizations are collected; each one's id prefix
            // excludes its whole subtree.
            foreach (IElement element in organization.OwnedElements)
            {
                if (element is Project || element is Organization)
                {
                    organizationStructureHierarchy.Add(element.HierarchicalOwnerId);
                }
            }

            // With no sub-projects or sub-organizations an empty string is returned so the query
            // keeps no dangling AND.
            if (organizationStructureHierarchy.Count == 0)
            {
                return string.Empty;
            }

            string hierarchicalQueryExclusion = string.Join(" AND ", organizationStructureHierarchy.Select(GetHierarchicalQueryExclusionString));
            return $"({hierarchicalQueryExclusion}) AND";
        }

        private static string GetHierarchicalQueryExclusionString(string hierarchicalOwnerId)
        {
            return $"[patternElement].[HierarchicalOwnerId] NOT LIKE '{EscapeSqlLiteral(hierarchicalOwnerId)}%'";
        }

        /// <summary>
        /// Doubles single quotes so ids can be placed inside SQL string literals; null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        #endregion
    }
}
