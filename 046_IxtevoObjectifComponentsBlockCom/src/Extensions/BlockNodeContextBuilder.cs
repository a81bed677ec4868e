/*
 * Creates a block node with a query-only block view model in a block diagram. Context nodes are
 * placed to the right, and their coordinates start as NaN.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
	public class BlockNodeContextBuilder : DiagramNodeContextBuilder<BlockNodeBlockViewModel>
	{
		public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
		{
			return Direction.Right;
		}

		public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
		{
			// Only BlockDiagramWindowModel is registered for this builder; another diagram type
			// makes this cast throw.
			var newNode = ((BlockDiagramWindowModel)diagram).CreateItemInBlockNodes(true);
			newNode.Block = new BlockNodeBlockViewModel();
			newNode.Block.Init(semanticElementId, null);
			newNode.Block.IsQueryOnly = true;
			newNode.X = double.NaN;
			newNode.Y = double.NaN;
			return newNode;
		}
	}
}
