/*
 * Validates an actor generalization link and returns a message key, which is empty when the link
 * is valid or deleted. OnValidate runs its checks in order and reports only the first failure: a
 * link from an actor to itself, then another link for the same pair in the specialized actor's
 * Specializations or Generalizations, then a cycle. CheckRelationshipCycle finds a cycle by
 * walking Specializations downward from the specialized actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IActorGeneralizationValidationExtension : EntityExtensionBase<IActorGeneralization>
    {
        public override Ixtevo.RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        
        
        public override string OnValidate(ISession session, IActorGeneralization generalization)
        {
            String msg = "";
            if (generalization.IsEntityDeleted)
                return "";

            if (generalization.GeneralizedActor.Id == generalization.SpecializedActor.Id)
                msg = "_MESSAGE_|Entity_ActorGeneralisation_Validation_RelationshipToItselfNotAllowed";
            else if (generalization.SpecializedActor.Specializations.Any(gen => gen.SpecializedActor.Id == generalization.GeneralizedActor.Id
                    && (gen != generalization)))
                msg = string.Format("_MESSAGE_|Entity_ActorGeneralisation_Validation_RelationshipAlreadyExists|{0}|{1}",
                                            generalization.SpecializedActor.Name, generalization.GeneralizedActor.Name);
            else if (generalization.SpecializedActor.Generalizations.Any(gen => gen.GeneralizedActor.Id == generalization.GeneralizedActor.Id
                    && (gen != generalization)))
                msg = string.Format("_MESSAGE_|Entity_ActorGeneralisation_Validation_RelationshipAlreadyExists|{0}|{1}",
                                            generalization.GeneralizedActor.Name, generalization.SpecializedActor.Name);
            else if (!CheckRelationshipCycle(generalization.GeneralizedActor, generalization.SpecializedActor, new List<IActor>()))
                msg = "_MESSAGE_|Entity_ActorGeneralisation_Validation_CyclicRelationshipNotAllowed";

            return msg;
        }
        
        /// <summary>
        /// Depth-first search that returns false as soon as it reaches an actor with the
        /// generalized actor's Id. handledActors ensures each actor is walked once, and a revisit
        /// counts as no cycle. For example, with A generalized and links B→C→A in Specializations,
        /// the search returns false at A.
        /// </summary>
        private bool CheckRelationshipCycle(IActor generalizedActor, IActor specializedActor, ICollection<IActor> handledActors)
        {
            if (handledActors.Contains(specializedActor))
                return true;

            if (specializedActor.Id == generalizedActor.Id)
                return false;

            handledActors.Add(specializedActor);
            
            bool result = true;
            foreach (IActorGeneralization gen in specializedActor.Specializations)
            {
                result = CheckRelationshipCycle(generalizedActor, gen.SpecializedActor, handledActors);
                // Stops at the first false so that later siblings cannot overwrite a found cycle
                // with true.
                if (!result)
                    break;
            }

            return result;
        }
    }
}
