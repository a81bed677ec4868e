/*
 * Checks that an actor is not linked twice to the same planned system. It counts the actor's
 * non-deleted context-actor relationships whose planned system, taken through GetInstance as an
 * IDomainElement, has the same Id as this one's. If there is more than one, it returns a
 * "_MESSAGE_|key|actor|system" string. A deleted relationship, or no duplicate, gives an empty
 * string.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class ContextActorRelationshipValidationExtension : EntityWrapperExtensionBase<ContextActorRelationship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, ContextActorRelationship contextActorRelationship)
        {
            if (contextActorRelationship.IsEntityDeleted) return string.Empty;

            var elemCount = UseCaseEntityWrappersActorExt.GetContextActorRelationships(contextActorRelationship.Actor, session).Count(cur => !cur.IsEntityDeleted && ((IDomainElement)cur.PlannedSystem.GetInstance()).Id.Equals(((IDomainElement)contextActorRelationship.PlannedSystem.GetInstance()).Id));

            var actorName = contextActorRelationship.Actor.Name;
            var plannedSystemName = ((IDomainElement)contextActorRelationship.PlannedSystem.GetInstance()).Name;

            // A count of one passes. Two or more matching non-deleted relationships fail.
            return elemCount > 1 ? $"_MESSAGE_|ContextActorRelationshipValidationExtension_Exceptions_RelationshipAlreadyExists|{actorName}|{plannedSystemName}" : string.Empty;
        }
    }
}
