/*
 * Checks that a persona scenario does not specialize the same use case twice. It counts the source
 * scenario's non-deleted specialization relationships whose target use case has the same Id as
 * this one's. Two or more give a "_MESSAGE_" string naming the scenario and the use case, and one
 * or a deleted relationship gives an empty string.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class PersonaScenSpecializeUseCaseRshpValidationExtension : EntityWrapperExtensionBase<PersonaScenSpecializeUseCaseRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, PersonaScenSpecializeUseCaseRshp personaScenSpecializeUseCaseRshp)
        {
            if (personaScenSpecializeUseCaseRshp.IsEntityDeleted) return string.Empty;

            // TargetUseCase is compared by its own Id directly, without going through GetInstance.
            var elemCount = personaScenSpecializeUseCaseRshp.SourcePersonaScenario.PersonaScenSpecializeUseCaseRshps
                                .Count(cur => !cur.IsEntityDeleted && cur.TargetUseCase.Id.Equals(personaScenSpecializeUseCaseRshp.TargetUseCase.Id));

            var sourcePersonaScenName = personaScenSpecializeUseCaseRshp.SourcePersonaScenario.Name;
            var targetUseCaseName = personaScenSpecializeUseCaseRshp.TargetUseCase.Name;

            return elemCount > 1 ? $"_MESSAGE_|PersonaScenSpecializeUseCaseRshpValidationExtension_Exceptions_RelationshipAlreadyExists|{sourcePersonaScenName}|{targetUseCaseName}"
                : string.Empty;
        }
    }
}
