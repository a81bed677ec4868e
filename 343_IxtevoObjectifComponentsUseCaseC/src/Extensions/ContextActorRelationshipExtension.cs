/*
 * Hooks saves and deletions of a ContextActorRelationship wrapper so that its linked actor gets an
 * automatic revision through CreateRevisionService, registered against the given RiaSession's
 * transaction commit. It reports the AutoRevision extension type, and the save and delete paths
 * differ only in the deleted check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class ContextActorRelationshipExtension : EntityWrapperExtensionBase<ContextActorRelationship>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(RiaSession session, ContextActorRelationship entity)
        {
            if (entity.Actor != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Actor, false, true);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, ContextActorRelationship entity)
        {
            // Actors already flagged as deleted are skipped, so deleting the relationship together
            // with its actor requests no revision for the removed actor.
            if (entity.Actor != null && !entity.Actor.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Actor, false, true);
            }
        }
    }
}
