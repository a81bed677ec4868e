using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
    /// <summary>
    /// Provides (multi)revision specific access to the <see cref="RestApiEntityWrappers.RestApiConfiguration"/> wrapper from <see cref="IPackageRevision"/>.
    /// </summary>
    [EntityWrapperExtension(typeof(IPackageRevision))]
    public static class RestApiEntityWrapperRevisionsPackageExt
    {
        /// <summary>
        /// Get the referencing <see cref="RestApiConfiguration"/> wrapper instances from <see cref="IPackageRevision"/>.
        /// Accesses the <see cref="IElementRevisionExtension.GetReferencingElements(IElementRevision,RiaSession)"/> method.
        /// </summary>
        /// <param name="iPackageRevision">The package revision</param>
        /// <param name="session">The session.</param>
        [ExtensionMethodWrapperType(typeof(RestApiConfigurationRevision))]
        public static IList<RestApiConfigurationRevision> GetAssignedRestApiConfigurations(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Always returns a new list, empty when nothing references the package.
            IList<RestApiConfigurationRevision> result = new List<RestApiConfigurationRevision>();

            // Referencing elements that are not domain elements are dropped before the subtype
            // check, so only configuration elements whose reference points at this package are
            // wrapped.
            foreach (var element in iPackageRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
            {
                result.Add(new RestApiConfigurationRevision(session, element));
            }
            return result;
        }
    }
}
