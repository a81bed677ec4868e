/*
 * Finds the RestApiConfiguration elements that point at a given query instance revision through
 * their "QueryInstance" property, and wraps each one in a RestApiConfigurationRevision. The
 * InverseDomainElementProperty attribute records which configuration type and which property this
 * reverse navigation follows.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
    /// <summary>
    /// Provides (multi)revision specific access to the <see cref="RestApiEntityWrappers.RestApiConfiguration"/> wrapper from <see cref="QueryInstanceRevision"/>.
    /// </summary>
    [EntityWrapperExtension(typeof(QueryInstanceRevision))]
    public static class RestApiEntityWrapperRevisionsQueryInstanceExt
    {
        /// <summary>
        /// Get the referencing <see cref="RestApiConfigurationRevision"/> wrapper instances from <see cref="QueryInstanceRevision"/>.
        /// Accesses the <see cref="IElementRevisionExtension.GetReferencingDomainElementsForInverseReverence(IElementRevision,string,RiaFramework.RiaServices.RiaSession)"/> method.
        /// </summary>
        /// <param name="queryInstanceRevision">The query instance revision.</param>
        /// <param name="session">The session.</param>
        [ExtensionMethodWrapperType(typeof(RestApiConfigurationRevision))]
        [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "QueryInstance")]
        public static IList<RestApiConfigurationRevision> GetRestApiConfigurations(this QueryInstanceRevision queryInstanceRevision, RiaSession session)
        {
            // A fresh list for each call; it stays empty when no element refers to the query
            // instance.
            IList<RestApiConfigurationRevision> result = new List<RestApiConfigurationRevision>();

            // The inverse lookup gathers elements whose "QueryInstance" property references this
            // revision. Only those whose SubtypeName equals the full RestApiConfiguration type
            // name pass the filter. For example, of two referrers with subtypes
            // RestApiConfiguration and another type, only the first is kept.
            foreach (var element in queryInstanceRevision.GetReferencingDomainElementsForInverseReverence("QueryInstance", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
            {
                // Each match gets its own wrapper over the same session passed in, so later
                // Project or TargetPackage lookups use that session.
                result.Add(new RestApiConfigurationRevision(session, element));
            }
            // The order follows the sequence returned by
            // GetReferencingDomainElementsForInverseReverence.
            return result;
        }
    }
}
