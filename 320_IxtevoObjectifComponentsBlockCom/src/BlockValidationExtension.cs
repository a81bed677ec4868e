/*
 * Requires a block's name to be unique within its owner and returns a message key, or an empty
 * string when the block is valid or deleted. Blocks under a pattern are compared with the
 * pattern's blocks, and all other blocks with their package's blocks, both fetched through the
 * session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class BlockValidationExtension : EntityWrapperExtensionBase<Block>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, Block block)
        {
            if (block.IsEntityDeleted)
            {
                return string.Empty;
            }

            if (block.ParentAsPattern != null)
            {
                // Its own Id is skipped, so only another block with the same name in this pattern
                // fails the check.
                if (BlockEntityWrappersPatternExt.GetPatternBlocks(block.ParentAsPattern, session).Any(cur => !cur.Id.Equals(block.Id) && cur.Name == block.Name))
                {
                    return string.Format("_MESSAGE_|BlockValidationExtension_Exceptions_BlockNameAlreadyExistsPattern|{0}|{1}", block.Name, block.ParentAsPattern.Name);
                }
            }
            else
            {
                // Without a pattern parent the package is the scope, and its name fills {1} in the
                // message.
                if (BlockEntityWrappersPackageExt.GetBlocks(block.Package, session).Any(cur => !cur.Id.Equals(block.Id) && cur.Name == block.Name))
                {
                    return string.Format("_MESSAGE_|BlockValidationExtension_Exceptions_BlockNameAlreadyExists|{0}|{1}", block.Name, block.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
