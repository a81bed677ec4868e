/*
 * Schedules an automatic revision of the port in a port-to-flow-property relationship when that
 * relationship is saved or deleted. The revision is created as the session's transaction commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the port.
    /// </summary>
    public class PortFlowPropertyRshipExtension : EntityWrapperExtensionBase<PortFlowPropertyRship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // The extension is invoked on creation and on modification.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, PortFlowPropertyRship entity)
        {
            // A relationship without a port causes no revision.
            if (entity.Port != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Port);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, PortFlowPropertyRship entity)
        {
            // Skips a port that is itself being deleted in this session, so only a surviving port
            // is revised.
            if (entity.Port != null && !entity.Port.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Port);
            }
        }
    }
}
