/*
 * Checks a BlockAggregation, which joins a container block to a part, and returns a message key
 * when the join breaks a rule or an empty string when it passes. OnValidate skips deleted joins.
 * It then rejects a part role name that another join of the same container already uses. Finally
 * it walks upward from the container through HasParentBlock and rejects a part that is already one
 * of the container's ancestors. Message keys start with "_MESSAGE_|"; the role-name key gets the
 * clashing name through its {0} placeholder.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class BlockAggregationValidationExtension : EntityWrapperExtensionBase<BlockAggregation>
    {
        private const string CircularDependenciesNotAllowedExceptionString = "_MESSAGE_|BlockAggregationValidationExtension_Exceptions_CircularDependenciesNotAllowed";

        private const string PartRoleNameAlreadyExceptionString = "_MESSAGE_|BlockAggregationValidationExtension_Exceptions_PartRoleNameAlreadyExists|{0}";

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, BlockAggregation blockAggregation)
        {
            if (blockAggregation.IsEntityDeleted)
            {
                return String.Empty;
            }

            // Joins are matched by Id so the one being validated is not counted against itself.
            // Only joins of this container are compared; the same role name under another
            // container is allowed.
            if (blockAggregation.Container.Parts.Any(cur => cur.Id != blockAggregation.Id && cur.PartRoleName == blockAggregation.PartRoleName))
            {
                return String.Format(PartRoleNameAlreadyExceptionString, blockAggregation.PartRoleName);
            }

            // If block A already sits inside B, making B a part of A would make B its own
            // ancestor. The search starts at the container and looks for the part's Id among all
            // of its ancestors.
            if (HasParentBlock(blockAggregation.Container, blockAggregation.Part.Id))
            {
                return CircularDependenciesNotAllowedExceptionString;
            }

            return String.Empty;
        }

        /// <summary>
        /// Depth-first search upward through Containers. It returns true on the first ancestor
        /// whose Id equals targetBlockId, and false once every path ends at a block with no
        /// containers.
        /// </summary>
        private static bool HasParentBlock(Block sourceBlock, long targetBlockId)
        {
            foreach (BlockAggregation blockAggregation in sourceBlock.Containers)
            {
                if (blockAggregation.Container.Id == targetBlockId)
                {
                    return true;
                }

                if (HasParentBlock(blockAggregation.Container, targetBlockId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
