/*
 * Decides whether a part or reference node in an internal block diagram can take a new port
 * sub-node. It requires create access on both the node's entity and its type.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    internal static class SubNodeRightCheckExtension
    {
        public static bool CanBeTargetNodeForPortNodeInInternalDiagram(this GraphNodeViewModel potentialTargetNode)
        {
            EntityId id = null;
            EntityId typeId = null;
            if (potentialTargetNode is PartNodeViewModel pnvm)
            {
                var pnvmPart = pnvm.Part;
                if (pnvmPart is null)
                {
                    return false;
                }
                id = pnvmPart.EntityId;
                typeId = pnvmPart.TypeId;
            }

            else if (potentialTargetNode is ReferenceNodeViewModel rnvm)
            {
                var rnvmReferenceProperty = rnvm.ReferenceProperty;
                if (rnvmReferenceProperty is null)
                {
                    return false;
                }
                id = rnvmReferenceProperty.EntityId;
                typeId = rnvmReferenceProperty.TypeId;
            }

            // Any other node type, or a node whose part or reference property is missing, leaves
            // the ids null and yields false.
            if (id == null || typeId == null)
            {
                return false;
            }

            // Both ids must allow creation, so one without it is enough to refuse.
            return (id.HasCreateAccessKind() && typeId.HasCreateAccessKind());
        }
    }
}
