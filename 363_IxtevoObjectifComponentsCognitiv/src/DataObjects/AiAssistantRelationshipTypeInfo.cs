/*
 * Describes a relationship type linking a context type to a target type, each held as an
 * AiAssistantTypeInfo. Values are fixed at construction, and either constructor ends up setting
 * the same three properties.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects
{
    public class AiAssistantRelationshipTypeInfo
    {

        /// <summary>
        /// Wraps the raw Type and stereotype in a new AiAssistantTypeInfo on each call. Two
        /// relationships built from the same Type therefore hold distinct instances, which do not
        /// compare equal by reference.
        /// </summary>
        public AiAssistantRelationshipTypeInfo(Type relationShipType,
                         IStereoType stereoType,
                         AiAssistantTypeInfo context,
                         AiAssistantTypeInfo target)
            : 
            this(new AiAssistantTypeInfo(relationShipType, stereoType), context, target)
        { 
        }
        
        public AiAssistantRelationshipTypeInfo(AiAssistantTypeInfo relationship, AiAssistantTypeInfo context, AiAssistantTypeInfo target)
        {
            Context = context;
            Relationship = relationship;
            Target = target;
        }

        public AiAssistantTypeInfo Relationship { get; }
        public AiAssistantTypeInfo Context { get; }
        public AiAssistantTypeInfo Target { get; }

    }
}
