/*
 * Four lookups on a QueryInstanceRevision that cover two subtypes, QueryCommandItem and
 * QueryPatternItem, in two directions: the "Child" methods read Dependencies and the others read
 * Servers. Each keeps only IDomainDependencyRevision entries whose SubtypeName equals the full
 * type name, and wraps every match with the caller's session. Each call returns a new list. The
 * Subsets attribute on each method names the IElementRevision collection that method reads from.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    [EntityWrapperExtension(typeof(QueryInstanceRevision))]
    public static class QueryEntityWrappersRevisionsQueryInstanceExt
    {

        [ExtensionMethodWrapperType(typeof(QueryCommandItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Dependencies))]
        public static IList<QueryCommandItemRevision> GetChildQueryCommandItems(
            this QueryInstanceRevision queryInstanceRevision,
            RiaSession session)
        {
            // A new list is built on every call, so callers can change it without touching the
            // instance's collections.
            IList<QueryCommandItemRevision> wrappers = new List<QueryCommandItemRevision>();
            // Child items come from Dependencies; GetQueryCommandItems below reads Servers
            // instead, so the collection chosen decides which related items are returned.
            var instances =
                queryInstanceRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryCommandItemRevision(session, instance));
            }

            return wrappers;
        }

        [ExtensionMethodWrapperType(typeof(QueryCommandItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Servers))]
        public static IList<QueryCommandItemRevision> GetQueryCommandItems(
            this QueryInstanceRevision queryInstanceRevision,
            RiaSession session)
        {
            IList<QueryCommandItemRevision> wrappers = new List<QueryCommandItemRevision>();
            // Same filter as GetChildQueryCommandItems, applied to Servers instead of
            // Dependencies.
            var instances =
                queryInstanceRevision.Servers.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryCommandItemRevision(session, instance));
            }

            return wrappers;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Dependencies))]
        public static IList<QueryPatternItemRevision> GetChildQueryPatternItems(
            this QueryInstanceRevision queryInstanceRevision,
            RiaSession session)
        {
            IList<QueryPatternItemRevision> wrappers = new List<QueryPatternItemRevision>();
            // The subtype string must match QueryPatternItem exactly; any other spelling silently
            // gives an empty list.
            var instances =
                queryInstanceRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryPatternItemRevision(session, instance));
            }

            return wrappers;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Servers))]
        public static IList<QueryPatternItemRevision> GetQueryPatternItems(
            this QueryInstanceRevision queryInstanceRevision,
            RiaSession session)
        {
            IList<QueryPatternItemRevision> wrappers = new List<QueryPatternItemRevision>();
            // Pattern items taken from Servers, the counterpart of GetChildQueryPatternItems.
            var instances =
                queryInstanceRevision.Servers.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryPatternItemRevision(session, instance));
            }

            return wrappers;
        }

    }
}
