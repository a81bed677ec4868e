/*
 * Checks that a persona does not represent the same actor twice. It counts the persona's
 * non-deleted RepresestsRships whose actor has the same Id as this one's. More than one gives a
 * "_MESSAGE_" string naming the persona and the actor, and otherwise the result is empty.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class RepresentsRshipValidationExtension : EntityWrapperExtensionBase<RepresentsRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, RepresentsRship representsRship)
        {
            if (representsRship.IsEntityDeleted) return string.Empty;

            var elemCount = representsRship.Persona.RepresestsRships.Count(cur => !cur.IsEntityDeleted && cur.Actor.Id.Equals(representsRship.Actor.Id));

            var personaName = representsRship.Persona.Name;
            var actorName = representsRship.Actor.Name;

            return elemCount > 1 ? $"_MESSAGE_|RepresentsRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{personaName}|{actorName}" : string.Empty;
        }
    }
}
