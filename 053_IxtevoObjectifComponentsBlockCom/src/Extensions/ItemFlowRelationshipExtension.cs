/*
 * Schedules automatic revisions of the parent block and parent port of an item flow when the item
 * flow is saved or deleted. Each of the two parents is checked for null on its own. On delete, a
 * parent already marked deleted in the session is also skipped. Revisions take effect when the
 * session's transaction commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the parent block and port of an item flow.
    /// </summary>
    public class ItemFlowRelationshipExtension : EntityWrapperExtensionBase<ItemFlowRelationship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Runs on creation and on modification.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, ItemFlowRelationship entity)
        {
            // Block and port are revised independently, so an item flow with only a port still
            // revises that port.
            if (entity.ParentBlock != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlock);
            }
            if (entity.ParentPort != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPort);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, ItemFlowRelationship entity)
        {
            // Parents deleted in the same session get no revision.
            if (entity.ParentBlock != null && !entity.ParentBlock.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlock);
            }
            if (entity.ParentPort != null && !entity.ParentPort.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPort);
            }
        }
    }
}
