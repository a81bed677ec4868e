/*
 * Checks a flow port in two steps and returns a message key, or an empty string when the port
 * passes. First its name must be unique among its block's flow ports. Then its type is checked,
 * and how strict that check is depends on the session mode. A type passes only if its stereotype
 * maps through GetObjectifType to the full name of Block, BlockValueType, Signal, FileProduct or
 * FlowSpecification.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class FlowPortValidationExtension : EntityWrapperExtensionBase<FlowPort>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, FlowPort flowPort)
        {
            if (flowPort.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The name clash is reported before any type problem. The port's own Id is excluded.
            if (flowPort.Block.FlowPorts.Any(cur => !cur.Id.Equals(flowPort.Id) && cur.Name == flowPort.Name))
            {
                return string.Format("_MESSAGE_|FlowPortValidationExtension_Exceptions_FlowPortNameExists|{0}|{1}", flowPort.Name, flowPort.Block.Name);
            }

			// A missing type is accepted unless the session is in TraceabilityLocked mode. In that
			// mode an untyped port is rejected.
			if ((session.Mode & RiaSessionMode.TraceabilityLocked) != RiaSessionMode.TraceabilityLocked && flowPort.Type == null)
			{
				return string.Empty;
			}

			// A null Type can only get here when the TraceabilityLocked flag is set in the session
			// mode.
			if (flowPort.Type == null)
			{
				return "_MESSAGE_|FlowPortValidationExtension_Exceptions_FlowPortMustBeOfType";
			}

			if (flowPort.Type != null)
            {
                string type = flowPort.Type.StereoType.GetObjectifType();

                // For example, a type whose stereotype maps to Unit fails here. It gets the same
                // key as a missing type, so the message does not tell the two cases apart.
                if (type != typeof(Block).FullName && type != typeof(BlockValueType).FullName && type != typeof(Signal).FullName && type != typeof(FileProduct).FullName && type != typeof(FlowSpecification).FullName)
                {
                    return "_MESSAGE_|FlowPortValidationExtension_Exceptions_FlowPortMustBeOfType";
                }
            }

            return string.Empty;
        }
    }
}
