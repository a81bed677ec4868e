/*
 * Checks that a persona does not need the same requirement twice. It counts the persona's
 * non-deleted NeedsRships whose requirement element has the same Id as this one's, and returns a
 * "_MESSAGE_" string when there is more than one. Otherwise, or when the relationship is deleted,
 * it returns an empty string.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class NeedsRshipValidationExtension : EntityWrapperExtensionBase<NeedsRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, NeedsRship needsRship)
        {
            if (needsRship.IsEntityDeleted) return string.Empty;

            var elemCount = needsRship.Persona.NeedsRships.Count(cur => !cur.IsEntityDeleted && ((IDomainElement)cur.Requirement.GetInstance()).Id.Equals(((IDomainElement)needsRship.Requirement.GetInstance()).Id));
            var personaName = needsRship.Persona.Name;
            var requirementName = ((IDomainElement)needsRship.Requirement.GetInstance()).Name;

            // The message gives the requirement name before the persona name.
            return elemCount > 1? $"_MESSAGE_|NeedsRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{requirementName}|{personaName}" : string.Empty;
        }
    }
}
