/*
 * Schedules automatic revisions of the parent elements of a generalisation whenever the
 * generalisation is saved or deleted. The parent can be referenced through five separate
 * properties: block, block interface, block value type, flow specification and signal. Each
 * property is tested independently, so every parent that is set is revised. On delete, any parent
 * already marked deleted in the session is skipped. Revisions are created when the session's
 * transaction commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Creates automatic revisions of the parent elements of a generalisation.
    /// </summary>
    public class GeneralisationRelationshipExtension : EntityWrapperExtensionBase<GeneralisationRelationship>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Runs on both creation and modification of the generalisation.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, GeneralisationRelationship entity)
        {
            // The five checks do not depend on each other, so a null parent property is skipped
            // without affecting the others.
            if (entity.ParentBlock != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlock);
            }
            if (entity.ParentBlockInterface != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlockInterface);
            }
            if (entity.ParentBlockValueType != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlockValueType);
            }
            if (entity.ParentFlowSpecification != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentFlowSpecification);
            }
            if (entity.ParentSignal != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSignal);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, GeneralisationRelationship entity)
        {
            // Deleted parents are excluded. For example, when a parent block is removed together
            // with its generalisation, that block receives no revision, while any other parent
            // that is still set does.
            if (entity.ParentBlock != null && !entity.ParentBlock.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlock);
            }
            if (entity.ParentBlockInterface != null && !entity.ParentBlockInterface.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlockInterface);
            }
            if (entity.ParentBlockValueType != null && !entity.ParentBlockValueType.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentBlockValueType);
            }
            if (entity.ParentFlowSpecification != null && !entity.ParentFlowSpecification.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentFlowSpecification);
            }
            if (entity.ParentSignal != null && !entity.ParentSignal.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentSignal);
            }
        }
    }
}
