/*
 * Requires a value type's name to be unique within its owner and returns a message key, or an
 * empty string when the value type is valid or deleted. A value type under a pattern is compared
 * only with the pattern's value types, and any other value type with its package's value types.
 * Both lists are fetched through the session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class BlockValueTypeValidationExtension : EntityWrapperExtensionBase<BlockValueType>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, BlockValueType blockValueType)
        {
            if (blockValueType.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The pattern takes priority over the package, so one name can exist once in a pattern
            // and once in a package.
            if (blockValueType.ParentAsPattern != null)
            {
                if (BlockEntityWrappersPatternExt.GetPatternBlockValueTypes(blockValueType.ParentAsPattern, session).Any(cur => !cur.Id.Equals(blockValueType.Id) && cur.Name == blockValueType.Name))
                {
                    return string.Format("_MESSAGE_|BlockValueTypeValidationExtension_Exceptions_BlockValueNameAlreadyExistsPattern|{0}|{1}", blockValueType.Name, blockValueType.ParentAsPattern.Name);
                }
            }
            else
            {
                // The value type's own Id is excluded, so editing it without renaming it never
                // reports a clash with itself.
                if (BlockEntityWrappersPackageExt.GetValueTypes(blockValueType.Package, session).Any(cur => !cur.Id.Equals(blockValueType.Id) && cur.Name == blockValueType.Name))
                {
                    return string.Format("_MESSAGE_|BlockValueTypeValidationExtension_Exceptions_BlockValueNameAlreadyExists|{0}|{1}", blockValueType.Name, blockValueType.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
