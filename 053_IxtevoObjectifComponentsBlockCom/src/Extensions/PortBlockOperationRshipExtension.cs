/*
 * Schedules an automatic revision of the port linked by a port-to-block-operation relationship
 * whenever that relationship is saved or deleted. The revision is created when the session's
 * transaction commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the port.
    /// </summary>
    public class PortBlockOperationRshipExtension : EntityWrapperExtensionBase<PortBlockOperationRship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Both creation and modification trigger the extension.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, PortBlockOperationRship entity)
        {
            // Without a port there is nothing to revise, so the save does nothing.
            if (entity.Port != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Port);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, PortBlockOperationRship entity)
        {
            // A port already marked deleted in this session is left without a revision.
            if (entity.Port != null && !entity.Port.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Port);
            }
        }
    }
}
