/*
 * Hooks save and delete of a persona-scenario-to-use-case relationship so that its parent persona
 * scenario is passed to CreateRevisionService.CreateAutoRevisionOnTransactionCommit, and a missing
 * parent is skipped.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions {
    public class PersonaScenSpecializeUseCaseRshpExtension : EntityWrapperExtensionBase<PersonaScenSpecializeUseCaseRshp> {
        public override EntityExtensionType GetExtensionType() {
            // The flags are combined with bitwise OR so that both the OnSave and OnDelete hooks
            // are reported for this entity type.
            return EntityExtensionType.OnSave | EntityExtensionType.OnDelete;
        }

        public override void OnSave(RiaSession session, PersonaScenSpecializeUseCaseRshp entity) {
            if (entity.ParentPersonaScenario != null)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersonaScenario);
        }

        public override void OnDelete(RiaSession session, PersonaScenSpecializeUseCaseRshp entity) {
            // On delete, a parent already marked as deleted gets no revision request either.
            if (entity.ParentPersonaScenario != null && !entity.ParentPersonaScenario.IsEntityDeleted)
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersonaScenario);
        }
    }
}
