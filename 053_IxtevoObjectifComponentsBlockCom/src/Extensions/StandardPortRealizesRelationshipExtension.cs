/*
 * Schedules an automatic revision of the standard port in a realizes relationship when the
 * relationship is saved or deleted. The revision is produced when the session's transaction
 * commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the standard port.
    /// </summary>
    public class StandardPortRealizesRelationshipExtension : EntityWrapperExtensionBase<StandardPortRealizesRelationship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Runs for creation as well as modification of the relationship.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, StandardPortRealizesRelationship entity)
        {
            // Only a present standard port is revised; a null reference makes the save a no-op
            // here.
            if (entity.StandardPort != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.StandardPort);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, StandardPortRealizesRelationship entity)
        {
            // On delete, the standard port is revised only if it is not itself marked deleted in
            // the same session.
            if (entity.StandardPort != null && !entity.StandardPort.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.StandardPort);
            }
        }
    }
}
