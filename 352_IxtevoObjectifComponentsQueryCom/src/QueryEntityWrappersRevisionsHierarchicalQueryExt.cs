/*
 * Wraps the dependency records of a hierarchical query revision as typed item revisions. Each
 * method reads one source (the revision's Dependencies, its Servers, or the dependencies found
 * through the inverse reference "DynamicHierarchicalQuery"), keeps the entries whose SubtypeName
 * names QueryCommandItem or QueryPatternItem, and wraps each match with the caller's session. The
 * methods share no state and can be called in any order; each call builds and returns a new list.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    #region HierarchicalQueryRevision Extensions

    /// <summary>
    /// Extension entity wrapper methods for domain model entity type: 'HierarchicalQuery'.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(HierarchicalQueryRevision))] 
    public static class QueryEntityWrappersRevisionsHierarchicalQueryExt
    {
        /// <summary>
        /// Gets child QueryCommands from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryCommandItemRevision))]
        [Subsets(typeof(IElementRevision), "Dependencies")]
        public static IList<QueryCommandItemRevision> GetChildQueryCommandItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            // The list is created before filtering, so a revision with no matching dependencies
            // yields an empty list rather than null.
            var result = new List<QueryCommandItemRevision>();

            // OfType drops entries that are not IDomainDependencyRevision, and the == test is an
            // exact, case-sensitive match on the full type name; a null hierarchicalQueryRevision
            // fails here with NullReferenceException when Dependencies is read.
            var domainDependencies = hierarchicalQueryRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");


            // The filter runs lazily as the loop enumerates it, so wrappers are added in the same
            // order as the source entries.
            foreach (var domainDependency in domainDependencies)
            {
                // Each wrapper gets the session passed by the caller, not one taken from the
                // revision.
                result.Add(new QueryCommandItemRevision(session, domainDependency));
            }
            return result;
        }
        /// <summary>
        /// Gets child QueryPatterns from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryPatternItemRevision))]
        [Subsets(typeof(IElementRevision), "Dependencies")]
        public static IList<QueryPatternItemRevision> GetChildQueryPatternItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            var result = new List<QueryPatternItemRevision>();

            // Same steps as GetChildQueryCommandItems; only the kept subtype differs, here
            // QueryPatternItem.
            var domainDependencies = hierarchicalQueryRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");


            foreach (var domainDependency in domainDependencies)
            {
                result.Add(new QueryPatternItemRevision(session, domainDependency));
            }
            return result;
        }

        /// <summary>
        /// Gets QueryCommands from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryCommandItemRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<QueryCommandItemRevision> GetQueryCommandItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            var result = new List<QueryCommandItemRevision>();

            // Reads Servers instead of Dependencies; apart from that source and its Subsets
            // attribute, the method matches GetChildQueryCommandItems.
            var domainDependencies = hierarchicalQueryRevision.Servers.OfType<IDomainDependencyRevision>().Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");


            foreach (var domainDependency in domainDependencies)
            {
                result.Add(new QueryCommandItemRevision(session, domainDependency));
            }
            return result;
        }
        /// <summary>
        /// Gets QueryPatterns from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryPatternItemRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<QueryPatternItemRevision> GetQueryPatternItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            var result = new List<QueryPatternItemRevision>();

            // For example, a Servers list holding one QueryCommandItem dependency and two
            // QueryPatternItem dependencies yields a two-element list, in source order.
            var domainDependencies = hierarchicalQueryRevision.Servers.OfType<IDomainDependencyRevision>().Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");


            foreach (var domainDependency in domainDependencies)
            {
                result.Add(new QueryPatternItemRevision(session, domainDependency));
            }
            return result;
        }
        /// <summary>
        /// Gets referencing QueryCommands from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryCommandItemRevision))]
        [InverseDomainElementPropertyAttribute(typeof(IDomainDependencyPropertyRevision), "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem", "DynamicHierarchicalQuery")]
        public static IList<QueryCommandItemRevision> GetReferencingQueryCommandItems(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            var result = new List<QueryCommandItemRevision>();

            // The role name passed here is the same "DynamicHierarchicalQuery" named in the
            // attribute above; unlike the other methods there is no OfType step, only the subtype
            // filter on what the lookup returns.
            var domainDependencies = hierarchicalQueryRevision.GetReferencingDomainDependenciesForInverseReference("DynamicHierarchicalQuery", session).Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");


            foreach (var domainDependency in domainDependencies)
            {
                result.Add(new QueryCommandItemRevision(session, domainDependency));
            }
            // Empty when no QueryCommandItem refers to this query through that role.
            return result;
        }
     }
    #endregion HierarchicalQueryRevision Extensions
}
