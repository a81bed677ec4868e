/*
 * Looks up one named property on a diagram element.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IDiagramElementExtension
    {

        public static IDiagramElementProperty GetDomainProperty(this IDiagramElement context, string propertyName)
        {
            if (context == null)
            {
                return null;
            }
            // Returns the first property whose name matches exactly, using case-sensitive string
            // equality, or null when nothing matches or the element itself is null.
            return context.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }
    }
}
