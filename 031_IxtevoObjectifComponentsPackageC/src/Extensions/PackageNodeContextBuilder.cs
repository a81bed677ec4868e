using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// Context builder for creating <see cref="PackageNodeViewModel"/>s.
    /// </summary>
    /// <remarks>
    /// This class was previously used by <see cref="RequirementsDiagram"/> as well, so there are still some
    /// remnants of it having supported additional node types and elements in removed directions
    /// Once we know it won't be needed anymore, we can remove some of that flexibility.
    /// </remarks>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel")]
    public class PackageNodeContextBuilder : DiagramNodeContextBuilder<PackageNodePackageViewModel>
    {
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            // The node is created through the diagram so that it lands in its package node
            // collection.
            var node = ((PackageDiagramWindowModel)diagram).CreateItemInPackageNodes(true);
            node.Package = new PackageNodePackageViewModel();
            node.Package.Init(semanticElementId, null);
            node.Package.IsQueryOnly = true; // we are only using it query, no update
            // NaN coordinates leave the node unplaced, so the layout can position it to the right
            // of the context node.
            node.X = double.NaN;
            node.Y = double.NaN;

            return node;
        }
    }
}
