/*
 * Creates RequirementPackageDiagramNodeViewModel nodes on requirements diagrams for the
 * "AdditionalNodes" context named in the attribute. Each node is tied to the diagram, added to it
 * and given a temporary semantic element for the requested id. No position is assigned.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// Context builder for creating <see cref="RequirementPackageDiagramNodeViewModel"/>s.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class PackageDiagramNodeContextBuilder : DiagramNodeContextBuilder<RequirementPackageDiagramNodePackageDiagramViewModel>
    {
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            // The placement is Right whatever the diagram or direction name.
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            var node = new RequirementPackageDiagramNodeViewModel();
            // The node is initialised with the diagram's id and added to the diagram before its
            // temporary semantic element is set. CreationSemanticElementId records which element
            // the node was built for.
            node.InitNew(diagram.EntityId);
            AddNodeToDiagram(diagram, node);
            node.InitTempSemanticElement(semanticElementId);
            node.CreationSemanticElementId = semanticElementId;
            // Setting X and Y to NaN assigns no coordinates here.
            node.X = double.NaN;
            node.Y = double.NaN;

            return node;
        }
    }
}
