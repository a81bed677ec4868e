#region Usings Directives

using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// The DiagramElementRevision extension class.
    /// </summary>
    public static class IDiagramElementRevisionExtension
    {
        /// <summary>
        /// Gets a diagram element property from the diagram element.
        /// </summary>
        /// <param name="context">The diagram element revision</param>
        /// <param name="propertyName">The name of the diagram element property.</param>
        /// <returns>The DiagramElementPropertyRevision havig the given name.</returns>
        public static IDiagramElementPropertyRevision GetDomainProperty(this IDiagramElementRevision context, string propertyName)
        {
            // A null element yields null instead of throwing, so chained lookups can stay
            // unguarded.
            if (context == null)
            {
                return null;
            }

            // The property name match is exact and case-sensitive, and the first property wins if
            // names repeat.
            return context.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }
    }
}
