#region Usings Directives

using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// The DomainDependencyRevision extension class.
    /// </summary>
    public static class IDomainDependencyRevisionExtension
    {
        /// <summary>
        /// Gets a dependency property from the dependency revision.
        /// </summary>
        /// <param name="context">The DomainDependencyRevision</param>
        /// <param name="propertyName">The name of the searched property</param>
        /// <returns>The DomainDependencyPropertyRevision found.</returns>
        public static IDomainDependencyPropertyRevision GetDomainProperty(this IDomainDependencyRevision context, string propertyName)
        {
            // A null dependency yields null instead of throwing, so chained lookups can stay
            // unguarded.
            if (context == null)
            {
                return null;
            }

            // The property name match is exact and case-sensitive, and the first property wins if
            // names repeat.
            return context.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }
    }
}
