/*
 * Requires a block interface's name to be unique within its owner and returns a message key naming
 * the interface and its owner, or an empty string. An interface with a pattern parent is compared
 * with the pattern's block interfaces, fetched through the session; any other interface is
 * compared with its package's. Deleted interfaces are not checked.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class BlockInterfaceValidationExtension : EntityWrapperExtensionBase<BlockInterface>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, BlockInterface blockInterface)
        {
            if (blockInterface.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The pattern takes priority. An interface with a pattern parent is never compared
            // with package interfaces, so the same name may appear once in a pattern and once in a
            // package.
            if (blockInterface.ParentAsPattern != null)
            {
                // Excluding the interface's own Id keeps a saved interface from clashing with its
                // stored copy in the fetched list.
                if (BlockEntityWrappersPatternExt.GetPatternBlockInterfaces(blockInterface.ParentAsPattern, session).Any(cur => !cur.Id.Equals(blockInterface.Id) && cur.Name == blockInterface.Name))
                {
                    return string.Format("_MESSAGE_|BlockInterfaceValidationExtension_Exceptions_BlockInterfaceNameAlreadyExistsPattern|{0}|{1}", blockInterface.Name, blockInterface.ParentAsPattern.Name);
                }
            }
            else
            {
                // Reached only when there is no pattern parent, so Package is the scope used both
                // for the lookup and for {1} in the message.
                if (BlockEntityWrappersPackageExt.GetBlockInterfaces(blockInterface.Package, session).Any(cur => !cur.Id.Equals(blockInterface.Id) && cur.Name == blockInterface.Name))
                {
                    return string.Format("_MESSAGE_|BlockInterfaceValidationExtension_Exceptions_BlockInterfaceNameAlreadyExists|{0}|{1}", blockInterface.Name, blockInterface.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
