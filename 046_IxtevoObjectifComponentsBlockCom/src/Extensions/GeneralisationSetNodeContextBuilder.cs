/*
 * Builds, for a block diagram window, a generalisation set node nested inside a new block node
 * that stands for the set's owner. The two-argument override returns null. Only the overload that
 * also takes the owner id builds a node: it returns the generalisation set sub-node and hands the
 * owning block node back through its out parameter. InitSubNodeProperties binds the sub-node to
 * the set and its owner and fixes its offset inside the block.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {

    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class GeneralisationSetNodeContextBuilder : DiagramNodeContextBuilder<GeneralisationSetNodeGeneralisationSetViewModel> {

        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName) {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId) {
            return null;
        }

        public GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId, EntityId semanticElementOwnerId, out GraphNodeViewModel ownerNode) {
            // The cast throws InvalidCastException for any diagram other than a
            // BlockDiagramWindowModel, which is the one type named in the registration attribute.
            BlockNodeViewModel blockNodeViewModel = ((BlockDiagramWindowModel)diagram).CreateItemInBlockNodes(true);
            blockNodeViewModel.Block = new BlockNodeBlockViewModel();
            blockNodeViewModel.Block.Init(semanticElementOwnerId, null);
            blockNodeViewModel.Block.IsQueryOnly = true;
            blockNodeViewModel.X = double.NaN;
            blockNodeViewModel.Y = double.NaN;
            GeneralisationSetNodeViewModel newNode = blockNodeViewModel.CreateItemInGeneralisationSetNodes(true);
            this.InitSubNodeProperties(newNode, semanticElementId, semanticElementOwnerId);
            ownerNode = blockNodeViewModel;
            return newNode;
        }

        private void InitSubNodeProperties(GeneralisationSetNodeViewModel newSubNode, EntityId semanticElementId, EntityId semanticElementOwnerId) {
            newSubNode.GeneralisationSet = new GeneralisationSetNodeGeneralisationSetViewModel();
            newSubNode.GeneralisationSet.Init(semanticElementId, semanticElementOwnerId);
            newSubNode.GeneralisationSet.IsQueryOnly = true;
            // The offset is made of literal values and is not derived from the block's size.
            newSubNode.SetSubNodeOffsetPosition(-10, 3, Direction.Top);
        }

    }
}
