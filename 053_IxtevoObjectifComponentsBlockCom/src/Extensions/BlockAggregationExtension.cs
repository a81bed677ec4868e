/*
 * Fills in default role names and cardinalities on a block aggregation when it is saved. It also
 * schedules an automatic revision of the aggregation's container whenever the aggregation is saved
 * or deleted. Each default is written only when that field is null or empty, so values already set
 * are kept. The revisions are created when the session's transaction commits.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.Extensions
{
    /// <summary>
    /// Sets default RoleNames and Cardinalities of BlockAggregation relationships and revises the container.
    /// </summary>
    public class BlockAggregationExtension : EntityWrapperExtensionBase<BlockAggregation>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Combining both flags makes the extension run when the entity is created and when it
            // is modified.
            return EntityExtensionType.OnSystemCreation | EntityExtensionType.OnSystemModification;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, BlockAggregation entity)
        {
            // Defaults are applied only when both ends are set, because the role names are copied
            // from the names of the ends.
            if (entity != null && entity.Container != null && entity.Part != null)
            {
                // For example, with a container named Engine, a part named Piston and all four
                // fields empty, the fields become Engine, Piston, "1" and "*".
                if (string.IsNullOrEmpty(entity.ContainerRoleName))
                {
                    entity.ContainerRoleName = entity.Container.Name;
                }
                if (string.IsNullOrEmpty(entity.PartRoleName))
                {
                    entity.PartRoleName = entity.Part.Name;
                }
                if (string.IsNullOrEmpty(entity.ContainerCardinality))
                {
                    entity.ContainerCardinality = "1";
                }
                if (string.IsNullOrEmpty(entity.PartCardinality))
                {
                    entity.PartCardinality = "*";
                }
            }
            if (entity.Container != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Container);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, BlockAggregation entity)
        {
            // A container that is already marked deleted in this session gets no revision.
            if (entity.Container != null && !entity.Container.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.Container);
            }
        }
    }
}
