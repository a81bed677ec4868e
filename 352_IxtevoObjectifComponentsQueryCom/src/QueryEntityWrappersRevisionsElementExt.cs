/*
 * Adds two lookups to any IElementRevision that pick dependency revisions of one subtype out of
 * its Clients collection and wrap them. Each method keeps only IDomainDependencyRevision entries,
 * compares SubtypeName exactly with the full QueryCommandItem or QueryPatternItem type name, and
 * builds one revision wrapper per match, sharing the caller's session. The result follows the
 * order of Clients, and no match gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class QueryEntityWrappersRevisionsElementExt
    {
        [ExtensionMethodWrapperType(typeof(QueryCommandItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Clients))]
        public static IList<QueryCommandItemRevision> GetClientQueryCommandItems(
            this IElementRevision iElementRevision,
            RiaSession session)
        {
            IList<QueryCommandItemRevision> wrappers = new List<QueryCommandItemRevision>();
            // OfType drops clients that are not dependency revisions, and null entries with them,
            // before the subtype test runs.
            var instances =
                 iElementRevision.Clients.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryCommandItemRevision(session, instance));
            }

            return wrappers;
        }

        [ExtensionMethodWrapperType(typeof(QueryPatternItemRevision))]
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Clients))]
        public static IList<QueryPatternItemRevision> GetClientQueryPatternItems(
            this IElementRevision iElementRevision,
            RiaSession session)
        {
            IList<QueryPatternItemRevision> wrappers = new List<QueryPatternItemRevision>();
            // The session is handed to each wrapper because its navigation properties use it to
            // load linked revisions that are not already of the target type.
            var instances =
                 iElementRevision.Clients.OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryPatternItemRevision(session, instance));
            }

            return wrappers;
        }

    }
}
