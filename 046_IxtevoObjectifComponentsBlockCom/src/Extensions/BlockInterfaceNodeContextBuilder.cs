/*
 * Creates a query-only block interface node for either a block diagram or an internal block
 * diagram, both registered as contexts. New nodes are placed to the right.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
	public class BlockInterfaceNodeContextBuilder : DiagramNodeContextBuilder<BlockInterfaceNodeBlockInterfaceViewModel>
	{
		/// <summary>
		/// Returns Right for every diagram and direction name.
		/// </summary>
		public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
		{
			return Direction.Right;
		}

		/// <summary>
		/// Any diagram that is neither of the two window model types gets null instead of a node.
		/// </summary>
		public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
		{
			BlockInterfaceNodeViewModel newNode;

			if (diagram is BlockDiagramWindowModel)
			{
				newNode = ((BlockDiagramWindowModel)diagram).CreateItemInBlockInterfaceNodes(true);
			}
			else if (diagram is InternalBlockDiagramWindowModel)
			{
				newNode = ((InternalBlockDiagramWindowModel)diagram).CreateItemInBlockInterfaceNodes(true);
			}
			else
			{
				return null;
			}

			newNode.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
			newNode.BlockInterface.Init(semanticElementId, null);
			newNode.BlockInterface.IsQueryOnly = true;
			// Both coordinates start as double.NaN rather than 0.
			newNode.X = double.NaN;
			newNode.Y = double.NaN;
			return newNode;
		}
	}
}
