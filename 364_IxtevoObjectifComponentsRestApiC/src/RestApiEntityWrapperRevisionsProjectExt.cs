using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
    /// <summary>
    /// Provides (multi)revision specific access to the <see cref="RestApiEntityWrappers.RestApiConfiguration"/> wrapper from <see cref="ProjectRevision"/>.
    /// </summary>
    [EntityWrapperExtension(typeof(ProjectRevision))]
    public static class RestApiEntityWrapperRevisionsProjectExt
    {
        /// <summary>
        /// Get the referencing <see cref="RestApiEntityWrappers.RestApiConfiguration"/> wrapper instances from <see cref="ProjectRevision"/>.
        /// Accesses the <see cref="IElementRevision.DomainElements"/> subset.
        /// </summary>
        /// <param name="projectRevision">The project revision.</param>
        /// <param name="session">The session.</param>
        [ExtensionMethodWrapperType(typeof(RestApiConfigurationRevision))]
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DomainElements))]
        public static IList<RestApiConfigurationRevision> GetRestApiConfigurations(this ProjectRevision projectRevision, RiaSession session)
        {
            // Always returns a new list, empty when the project owns no matching elements.
            IList<RestApiConfigurationRevision> result = new List<RestApiConfigurationRevision>();

            // Only the project's direct domain elements are searched, and the match is on the
            // exact full subtype name string, so renaming or moving the wrapper type stops any
            // from being found.
            foreach (var element in projectRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
            {
                result.Add(new RestApiConfigurationRevision(session, element));
            }
            return result;
        }
        /// <summary>
        /// Get the referencing <see cref="GitConfiguration"/> wrapper instances from <see cref="ProjectRevision"/>.
        /// Accesses the <see cref="IElementRevision.DomainElements"/> subset.
        /// </summary>
        /// <param name="projectRevision">The project revision.</param>
        /// <param name="session">The session.</param>
        [ExtensionMethodWrapperType(typeof(GitConfigurationRevision))]
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DomainElements))]
        public static IList<GitConfigurationRevision> GetGitConfigurations(this ProjectRevision projectRevision, RiaSession session)
        {
            // Same pattern as GetRestApiConfigurations, filtered on the GitConfiguration subtype
            // name instead.
            IList<GitConfigurationRevision> result = new List<GitConfigurationRevision>();

            foreach (var element in projectRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration"))
            {
                result.Add(new GitConfigurationRevision(session, element));
            }
            return result;
        }
    }
}
