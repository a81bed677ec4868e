#region Usings Directives

using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// The DomainElementRevision extension class.
    /// </summary>
    public static class IDomainElementRevisionExtension
    {
        /// <summary>
        /// Gets the domain property of a domain element.
        /// </summary>
        /// <param name="context">The DomainElementRevision</param>
        /// <param name="propertyName">The name of the searched property</param>
        /// <returns>The domain element property revision found.</returns>
        public static IDomainElementPropertyRevision GetDomainProperty(this  IDomainElementRevision context, string propertyName)
        {
            // A null element yields null instead of throwing, so chained lookups can stay
            // unguarded.
            if (context == null)
            {
                return null;
            }

            // The property name match is exact and case-sensitive, and the first property wins if
            // names repeat.
            return context.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }
    }
}
