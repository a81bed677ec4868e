/*
 * Requires a flow specification's name to be unique within its owner and returns a message key, or
 * an empty string when it is valid or deleted. If it has a pattern parent, it is compared with
 * that pattern's flow specifications; otherwise it is compared with its package's. Both lists are
 * fetched through the session.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    public class FlowSpecificationValidationExtension : EntityWrapperExtensionBase<FlowSpecification>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validate;
        }

        public override string OnValidate(RiaSession session, FlowSpecification flowSpecification)
        {
            if (flowSpecification.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The pattern takes priority. A flow specification with a pattern parent is never
            // compared with package contents.
            if (flowSpecification.ParentAsPattern != null)
            {
                // Its own Id is excluded, so a flow specification never clashes with itself.
                if (BlockEntityWrappersPatternExt.GetPatternFlowSpecifications(flowSpecification.ParentAsPattern, session).Any(cur => !cur.Id.Equals(flowSpecification.Id) && cur.Name == flowSpecification.Name))
                {
                    return string.Format("_MESSAGE_|FlowSpecificationValidationExtension_Exceptions_FlowSpecNameExistsPattern|{0}|{1}", flowSpecification.Name, flowSpecification.ParentAsPattern.Name);
                }
            }
            else
            {
                // The package name fills {1}, so the message points to the scope where the clash
                // was found.
                if (BlockEntityWrappersPackageExt.GetFlowSpecifications(flowSpecification.Package, session).Any(cur => !cur.Id.Equals(flowSpecification.Id) && cur.Name == flowSpecification.Name))
                {
                    return string.Format("_MESSAGE_|FlowSpecificationValidationExtension_Exceptions_FlowSpecNameExists|{0}|{1}", flowSpecification.Name, flowSpecification.Package.Name);
                }
            }

            return string.Empty;
        }
    }
}
