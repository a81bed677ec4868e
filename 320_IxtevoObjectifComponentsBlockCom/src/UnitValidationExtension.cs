/*
 * Requires a unit's name to be unique within its owner and returns a message key, or an empty
 * string when the unit is valid or deleted. A pattern parent, if set, defines the scope; otherwise
 * the package does. The other units in that scope are fetched through the session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class UnitValidationExtension : EntityWrapperExtensionBase<Unit>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, Unit unit)
        {
            if (unit.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Exactly one scope is checked, and the pattern is preferred over the package.
            if (unit.ParentAsPattern != null)
            {
                if (BlockEntityWrappersPatternExt.GetPatternUnits(unit.ParentAsPattern, session).Any(cur => !cur.Id.Equals(unit.Id) && cur.Name == unit.Name))
                {
                    return string.Format("_MESSAGE_|UnitValidationExtension_Exceptions_UnitNameExistsPattern|{0}|{1}", unit.Name, unit.ParentAsPattern.Name);
                }
            }
            else
            {
                // The unit's own Id is excluded, so saving an unchanged unit never reports a clash
                // with itself.
                if (BlockEntityWrappersPackageExt.GetUnits(unit.Package, session).Any(cur => !cur.Id.Equals(unit.Id) && cur.Name == unit.Name))
                {
                    return string.Format("_MESSAGE_|UnitValidationExtension_Exceptions_UnitNameExists|{0}|{1}", unit.Name, unit.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
