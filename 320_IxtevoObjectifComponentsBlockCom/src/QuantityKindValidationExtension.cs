/*
 * Requires a quantity kind's name to be unique within its owner and returns a message key, or an
 * empty string when it is valid or deleted. A pattern parent, if set, defines the scope; otherwise
 * the package does. The other quantity kinds in that scope are fetched through the session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class QuantityKindValidationExtension : EntityWrapperExtensionBase<QuantityKind>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, QuantityKind quantityKind)
        {
            if (quantityKind.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Only one scope is ever checked: the pattern when set, otherwise the package.
            if (quantityKind.ParentAsPattern != null)
            {
                // Entries with the same Id are skipped, so only a different quantity kind with an
                // equal name fails the check.
                if (BlockEntityWrappersPatternExt.GetPatternQuantityKinds(quantityKind.ParentAsPattern, session).Any(cur => !cur.Id.Equals(quantityKind.Id) && cur.Name == quantityKind.Name))
                {
                    return string.Format("_MESSAGE_|QuantityKindValidationExtension_Exceptions_QuantityKindNameExistsPattern|{0}|{1}", quantityKind.Name, quantityKind.ParentAsPattern.Name);
                }
            }
            else
            {
                if (BlockEntityWrappersPackageExt.GetQuantityKinds(quantityKind.Package, session).Any(cur => !cur.Id.Equals(quantityKind.Id) && cur.Name == quantityKind.Name))
                {
                    return string.Format("_MESSAGE_|QuantityKindValidationExtension_Exceptions_QuantityKindNameExists|{0}|{1}", quantityKind.Name, quantityKind.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
