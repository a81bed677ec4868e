/*
 * Requires a standard port's name to be unique among its block's standard ports. It returns a
 * message key with the port and block names, or an empty string when the port passes or is
 * deleted. No type check is made.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class StandardPortValidationExtension : EntityWrapperExtensionBase<StandardPort>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, StandardPort standardPort)
        {
            if (standardPort.IsEntityDeleted)
            {
                return string.Empty;
            }

            // Only standard ports are compared, so a standard port may share its name with a flow
            // port of the same block. The port's own Id is excluded.
            if (standardPort.Block.StandardPorts.Any(cur => !cur.Id.Equals(standardPort.Id) && cur.Name == standardPort.Name))
            {
                return string.Format("_MESSAGE_|StandardPortValidationExtension_Exceptions_StandardPortNameExists|{0}|{1}", standardPort.Name, standardPort.Block.Name);
            }

            return string.Empty;
        }
    }
}
