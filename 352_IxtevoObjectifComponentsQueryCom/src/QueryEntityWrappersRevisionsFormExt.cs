/*
 * Finds the QueryCommandItem dependency revisions that refer to a FormRevision and wraps each one
 * in a QueryCommandItemRevision bound to the caller's session. Unlike the lookups that read a
 * stored Clients or Servers collection, this one calls GetReferencingElements with the session,
 * then filters the results by type and by subtype name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;


    [EntityWrapperExtension(typeof(FormRevision))]
    public static class QueryEntityWrappersRevisionsFormExt
    {

        [ExtensionMethodWrapperType(typeof(QueryCommandItemRevision))]
        public static IList<QueryCommandItemRevision> GetReferencingQueryCommandItems(
            this FormRevision formRevision,
            RiaSession session)
        {
            IList<QueryCommandItemRevision> wrappers = new List<QueryCommandItemRevision>();
            // Only IDomainDependencyRevision entries whose SubtypeName matches exactly are kept,
            // so a form with no such referrers yields an empty list.
            var instances = formRevision.GetReferencingElements(session).OfType<IDomainDependencyRevision>().Where(
                    p => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryCommandItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryCommandItemRevision(session, instance));
            }

            return wrappers;
        }

    }
}
