/*
 * Finds the RestApiConfiguration elements that point at a given hierarchical query revision
 * through their "HierarchicalQuery" property, and wraps each one in a
 * RestApiConfigurationRevision. The InverseDomainElementProperty attribute declares the
 * configuration type and the property name whose inverse this method walks.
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
    /// Provides (multi)revision specific access to the <see cref="RestApiEntityWrappers.RestApiConfiguration"/> wrapper from <see cref="HierarchicalQueryRevision"/>.
    /// </summary>
    [EntityWrapperExtension(typeof(HierarchicalQueryRevision))]
    public static class RestApiEntityWrapperRevisionsHierarchicalQueryExt
    {
        /// <summary>
        /// Get the referencing <see cref="RestApiConfiguration"/> wrapper instances from <see cref="HierarchicalQueryRevision"/>.
        /// Accesses the <see cref="IElementRevisionExtension.GetReferencingDomainElementsForInverseReverence(IElementRevision,string,RiaFramework.RiaServices.RiaSession)"/> method.
        /// </summary>
        /// <param name="hierarchicalQueryRevision">The hierarchical query revision.</param>
        /// <param name="session">The session.</param>
        [ExtensionMethodWrapperType(typeof(RestApiConfigurationRevision))]
        [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "HierarchicalQuery")]
        public static IList<RestApiConfigurationRevision> GetRestApiConfigurations(this HierarchicalQueryRevision hierarchicalQueryRevision, RiaSession session)
        {
            // A new list is built on each call, so callers get an empty list rather than null when
            // nothing refers to the query.
            IList<RestApiConfigurationRevision> result = new List<RestApiConfigurationRevision>();

            // The inverse lookup returns every element whose "HierarchicalQuery" property
            // references this revision. The SubtypeName filter keeps only exact
            // RestApiConfiguration subtypes. For example, three referrers of which one has another
            // subtype give two results, in the lookup's order.
            foreach (var element in hierarchicalQueryRevision.GetReferencingDomainElementsForInverseReverence("HierarchicalQuery", session).Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
            {
                // Each wrapper is built with the caller's session, which its Project and
                // TargetPackage getters later use for queries.
                result.Add(new RestApiConfigurationRevision(session, element));
            }
            return result;
        }
    }
}
