/*
 * Creates standard port nodes as context nodes. The base override always returns null, and the
 * overload that takes the owner's id does the work. On a block diagram it creates a new block node
 * for the owner, adds the port as that node's sub node and returns the owner through ownerNode. On
 * an internal block diagram the port becomes a top-level node with no owner. Any other diagram
 * yields null.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
	public class StandardPortNodeContextBuilder : DiagramNodeContextBuilder<StandardPortNodeStandardPortViewModel>
	{
		public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
		{
			return Direction.Right;
		}
		
		/// <summary>
		/// Always null, because the single-id signature has no owner id; callers need the overload
		/// below to obtain a port node.
		/// </summary>
		public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
		{
			return null;
		}

		public GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId, EntityId semanticElementOwnerId, out GraphNodeViewModel ownerNode)
		{
			// Stays null on every path except the block diagram one.
			ownerNode = null;

			if (diagram is BlockDiagramWindowModel)
			{
				// A fresh owner block node is created on each call; this code never searches for
				// an existing node for the same owner.
				var ownerNewNode = ((BlockDiagramWindowModel)diagram).CreateItemInBlockNodes(true);
				ownerNewNode.Block = new BlockNodeBlockViewModel();
				ownerNewNode.Block.Init(semanticElementOwnerId, null);
				ownerNewNode.Block.IsQueryOnly = true;
				ownerNewNode.X = double.NaN;
				ownerNewNode.Y = double.NaN;
				var newSubNode = ownerNewNode.CreateItemInStandardPortNodes(true);
				InitSubNodeProperties(newSubNode, semanticElementId, semanticElementOwnerId);
				ownerNode = ownerNewNode;
				return newSubNode;
			}

			if (diagram is InternalBlockDiagramWindowModel)
			{
				var newNode = ((InternalBlockDiagramWindowModel)diagram).CreateItemInStandardPortNodes(true);
				newNode.StandardPort = new StandardPortNodeStandardPortViewModel();
				// Unlike the sub-node path, Init gets null as its second argument instead of the
				// owner id.
				newNode.StandardPort.Init(semanticElementId, null);
				newNode.StandardPort.IsQueryOnly = true;
				newNode.X = double.NaN;
				newNode.Y = double.NaN;
				return newNode;
			}

			return null;
		}
		
		/// <summary>
		/// Owner id is passed to Init here so the port is tied to its block.
		/// </summary>
		private void InitSubNodeProperties(StandardPortNodeViewModel newSubNode, EntityId semanticElementId, EntityId semanticElementOwnerId)
		{
			newSubNode.StandardPort = new StandardPortNodeStandardPortViewModel();
			newSubNode.StandardPort.Init(semanticElementId, semanticElementOwnerId);
			newSubNode.StandardPort.IsQueryOnly = true;
			// Places the port on the owner's Top side with the fixed offsets -10 and 3, so each
			// port created here starts at the same spot on its owner.
			newSubNode.SetSubNodeOffsetPosition(-10, 3, Direction.Top);
		}
	}
}
