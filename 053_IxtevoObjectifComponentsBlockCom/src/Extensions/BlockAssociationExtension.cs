/*
 * Gives an association between two blocks default role names and cardinalities when it is saved.
 * It also schedules an automatic revision of each end block on save and on delete. A field
 * receives its default only if it is null or empty. The first end defaults to cardinality "1" and
 * the second to "*", and each role name defaults to the name of its block. Both ends are handled
 * independently, so a change to the association revises both blocks.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Sets default RoleNames and Cardinalities of associated block pairs and revises both blocks.
    /// </summary>
    public class BlockAssociationExtension : EntityWrapperExtensionBase<BlockAssociation>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // The extension runs on creation and on modification alike.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, BlockAssociation entity)
        {
            // Role names can only be derived when both blocks are present, so defaults are skipped
            // if either end is missing.
            if (entity != null && entity.FirstBlock != null && entity.SecondBlock != null)
            {
                if (string.IsNullOrEmpty(entity.FirstRoleName))
                {
                    entity.FirstRoleName = entity.FirstBlock.Name;
                }
                if (string.IsNullOrEmpty(entity.SecondRoleName))
                {
                    entity.SecondRoleName = entity.SecondBlock.Name;
                }
                // For example, if both cardinalities are empty and the blocks are named Sensor and
                // Bus, saving gives Sensor "1" to Bus "*".
                if (string.IsNullOrEmpty(entity.FirstCardinality))
                {
                    entity.FirstCardinality = "1";
                }
                if (string.IsNullOrEmpty(entity.SecondCardinality))
                {
                    entity.SecondCardinality = "*";
                }
            }
            // Each end is checked and revised separately, so a single missing block does not stop
            // the revision of the other.
            if (entity.FirstBlock != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.FirstBlock);
            }
            if (entity.SecondBlock != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SecondBlock);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, BlockAssociation entity)
        {
            // Ends already marked deleted in this session are skipped, so only surviving blocks
            // get a revision.
            if (entity.FirstBlock != null && !entity.FirstBlock.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.FirstBlock);
            }
            if (entity.SecondBlock != null && !entity.SecondBlock.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.SecondBlock);
            }
        }
    }
}
