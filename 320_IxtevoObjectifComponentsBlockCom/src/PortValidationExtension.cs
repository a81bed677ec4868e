/*
 * Fails validation of a port when another port on the same block has the same name, and returns a
 * message key with the port and block names; deleted ports always pass.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.RiaFramework.RiaServices;

    public class PortValidationExtension : EntityWrapperExtensionBase<Port>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(RiaSession session, Port port)
        {
            if (port.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The Id check stops the port from matching itself; == compares names ordinally and
            // case-sensitively.
            if (port.Block.Ports.Any(cur => !cur.Id.Equals(port.Id) && cur.Name == port.Name))
            {
                return string.Format("_MESSAGE_|PortValidationExtension_Exceptions_PortNameExists|{0}|{1}", port.Name, port.Block.Name);
            }

            return string.Empty;
        }
    }
}
