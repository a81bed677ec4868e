/*
 * Holds an owner type and a child type together with two reflected properties that relate them.
 * Every value is set once in the constructor and exposed read-only afterwards.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects
{
    public class AiAssistantOwnerElementInfo
    {
        /// <summary>
        /// No arguments are checked, so nulls are stored as given.
        /// </summary>
        public AiAssistantOwnerElementInfo(AiAssistantTypeInfo owner, 
                                           AiAssistantTypeInfo child,
                                           PropertyInfo subsetOwnerProperty,
                                           PropertyInfo ownerStereotypeHierarchy)
        {
            Owner = owner;
            Child = child;
            SubsetOwnerProperty = subsetOwnerProperty;
            OwnerStereotypeHierarchy = ownerStereotypeHierarchy;
        }

        public AiAssistantTypeInfo Owner { get; }
        public AiAssistantTypeInfo Child { get; }
        public PropertyInfo SubsetOwnerProperty { get; }
        public PropertyInfo OwnerStereotypeHierarchy { get; }
    }
}
