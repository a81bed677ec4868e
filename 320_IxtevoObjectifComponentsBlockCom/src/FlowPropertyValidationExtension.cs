/*
 * Checks a flow property, which may belong to a flow specification, to a block, or to both. It
 * returns a message key, or an empty string when the property passes. The name must be unique
 * among the properties of each owner that is set. After that come the same mode-dependent type
 * rules as for flow ports, but with a narrower list of accepted types: FlowSpecification is not
 * among them.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class FlowPropertyValidationExtension : EntityWrapperExtensionBase<FlowProperty>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, FlowProperty flowProperty)
        {
            if (flowProperty.IsEntityDeleted)
            {
                return string.Empty;
            }

            // A null owner skips its check. When both owners hold a clash, only the flow
            // specification message is returned, because it is checked first.
            if (flowProperty.FlowSpecification != null && flowProperty.FlowSpecification.FlowProperties.Any(cur => !cur.Id.Equals(flowProperty.Id) && cur.Name == flowProperty.Name))
            {
                return string.Format("_MESSAGE_|FlowPropertyValidationExtension_Exceptions_FlowPropertyNameExistsInFlowSpec|{0}", flowProperty.Name);
            }

            // The block check runs only when no flow specification clash was found. Its message
            // key tells the block case apart from the flow specification case.
            if (flowProperty.Block != null && flowProperty.Block.FlowProperties.Any(cur => !cur.Id.Equals(flowProperty.Id) && cur.Name == flowProperty.Name))
            {
                return string.Format("_MESSAGE_|FlowPropertyValidationExtension_Exceptions_FlowPropertyNameExistsInBlock|{0}", flowProperty.Name);
            }

			// A null type is only accepted here outside TraceabilityLocked mode. Inside that mode
			// it is rejected.
			if ((session.Mode & RiaSessionMode.TraceabilityLocked) != RiaSessionMode.TraceabilityLocked && flowProperty.Type == null)
			{
				return string.Empty;
			}

			// Only reached with a null Type when the session mode includes TraceabilityLocked.
			if (flowProperty.Type == null)
			{
				return "_MESSAGE_|FlowPropertyValidationExtension_Exceptions_FlowPropertyMustBeOfType";
			}

			if (flowProperty.Type != null)
            {
                string type = flowProperty.Type.StereoType.GetObjectifType();

                // Four types are accepted here: Block, BlockValueType, Signal and FileProduct. A
                // type that maps to FlowSpecification passes for a flow port but fails for a flow
                // property.
                if (type != typeof(Block).FullName && type != typeof(BlockValueType).FullName && type != typeof(Signal).FullName && type != typeof(FileProduct).FullName)
                {
                    return "_MESSAGE_|FlowPropertyValidationExtension_Exceptions_FlowPropertyMustBeOfType";
                }
            }

            return string.Empty;
        }
    }
}
