/*
 * Finds a named property on a domain dependency and reads its value as plain text, returning null
 * for a null dependency or a missing property.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IDomainDependencyExtension
    {
        public static IDomainDependencyProperty GetDomainProperty(this IDomainDependency context, string propertyName)
        {
            if (context == null)
            {
                return null;
            }
            // If several properties share a name, the first exact, case-sensitive match wins.
            return context.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == propertyName);
        }

        public static string GetDomainPropertyValueAsPlainText(this IDomainDependency context, string propertyName)
        {
            var prop = context.GetDomainProperty(propertyName);
            // A null result does not tell a missing property apart from a null dependency.
            return prop != null
                ? prop.ValueAsRtfAsPlainText
                : null;
        }
    }
}
