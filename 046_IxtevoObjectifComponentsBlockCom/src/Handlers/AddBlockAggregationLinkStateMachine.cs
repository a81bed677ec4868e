/*
 * Lets the user draw an aggregation edge from one block node to another on a block diagram. The
 * source and target checks admit only nodes whose runtime type is exactly BlockNodeViewModel, and
 * they reject linking a node to itself. CreateEdge fills a new aggregation semantic element with
 * defaults and a unique part role name, attaches it to the temporary edge, sets up its labels and
 * calls Save under a wait cursor. Save inserts the edge through the view model service and then
 * runs a block service operation on the new aggregation; if the insert yields nothing, the
 * temporary edge is restored.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockAggregationLinks")]
    public class AddBlockAggregationLinkStateMachine : AddEdgeStateMachine<BlockAggregationLinkViewModel>
    {
        #region Properties

        protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.None;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each candidate is built from partBlockName plus the counter, not from the previous
        /// candidate, and it must clash with no part role name and no reference property name of
        /// the owner. For example, if "Motor" and "Motor (1)" exist, the loop tries "Motor", then
        /// "Motor (1)", and returns "Motor (2)".
        /// </summary>
        private string GetNewPartRoleName(BlockNodeBlockViewModel ownerBlock, string partBlockName)
        {
            var newPartName = partBlockName;
            var uniquePartCounter = 1;
            while (ownerBlock.Parts.Any(cur => cur.PartRoleName == newPartName)
                || ownerBlock.ReferenceProperties.Any(cur => cur.Name == newPartName))
            {
                newPartName = $"{partBlockName} ({uniquePartCounter})";
                uniquePartCounter++;
            }

            return newPartName;
        }

        /// <summary>
        /// The casts rely on both endpoints having passed the CanHave checks, which admit only
        /// BlockNodeViewModel. The source block is the container and the target block is the part.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            var viewModel = (BlockNodeViewModel)targetNode;
            var block = viewModel.Block;

            var sourceNodeViewModel = (BlockNodeViewModel)SourceNode;

            var blockSemanticViewModel = new BlockAggregationLinkSemanticViewModel();
            blockSemanticViewModel.InitNew(SourceNode.SemanticElementId);
            blockSemanticViewModel.ContainerId = SourceNode.SemanticElementId;
            blockSemanticViewModel.PartId = targetNode.SemanticElementId;

            blockSemanticViewModel.Name = "Aggregation";
            blockSemanticViewModel.ContainerCardinality = "1";
            blockSemanticViewModel.PartCardinality = "*";
            blockSemanticViewModel.ContainerRoleName = sourceNodeViewModel.Block.Name;
            blockSemanticViewModel.PartRoleName = GetNewPartRoleName(sourceNodeViewModel.Block, block.Name);
            blockSemanticViewModel.ContainerIsNavigable = true;
            blockSemanticViewModel.IsComposition = true;

            TmpEdgeViewModel.SemanticElement = blockSemanticViewModel;
            TmpEdgeViewModel.IsSourceLabelVisible = true;
            TmpEdgeViewModel.IsTargetLabelVisible = true;
            TmpEdgeViewModel.IsEdgeLabelVisible = true;

            // Label setup runs only after the semantic element and the three visibility flags are
            // set, and before the edge is saved.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockAggregationLinkViewModel));
                Save();
            }
            finally
            {
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void Save()
        {
            // The current temporary edge is kept because it is flagged as non-temporary before the
            // insert and may have to be put back if the insert fails.
            var oldOwnerPropertyName = OwnerPropertyName;
            TmpEdgeViewModel.IsTemporary = false;
            var oldTmpModel = TmpEdgeViewModel;

            BlockAggregationLinkViewModel aggregationLinkViewModel = null;

            try
            {
                aggregationLinkViewModel = ViewModelService.InsertViewModelAndQueryResult<BlockAggregationLinkViewModel>(
                    ParentDiagram, TmpEdgeViewModel, oldOwnerPropertyName, 0, false);

                if (aggregationLinkViewModel != null)
                {
                    SetupInitialValueProperties(aggregationLinkViewModel.BlockAggregation);
                }
            }
            finally
            {
                // This path runs when the insert throws or returns null, and the edge becomes
                // temporary again. An exception from SetupInitialValueProperties does not trigger
                // it, because the variable is already set by then.
                if (aggregationLinkViewModel == null)
                {
                    oldTmpModel.IsTemporary = true;
                    TmpEdgeViewModel = oldTmpModel;
                }
            }
        }

        private void SetupInitialValueProperties(BlockAggregationLinkSemanticViewModel partBlock)
        {
            // The operation is run locally. The aggregation is passed as both the target and the
            // argument, with no extra view models.
            const bool executeLocal = true;

            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "UpdateInitialValueProperties", partBlock, partBlock, new ViewModel[] { }, executeLocal);
        }

        /// <summary>
        /// The full type names are compared, so a subclass of BlockNodeViewModel is not accepted as
        /// a source.
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            var sourceNodeViewModelType = sourceNode.GetType().FullName;

            var canBeSource = false;
            if (sourceNodeViewModelType == typeof(BlockNodeViewModel).FullName)
            {
                canBeSource = true;
            }

            return canBeSource;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            var targetNodeViewModelType = targetNode.GetType()
                .FullName;
            var sourceNodeViewModelType = sourceNode.GetType()
                .FullName;

            var canBeTarget = false;
            if (targetNodeViewModelType == typeof(BlockNodeViewModel).FullName)
            {
                canBeTarget = true;
            }

            // Equal entity ids, ignoring version, mean the source and target are the same element,
            // and a block may not aggregate itself.
            if (sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId))
            {
                canBeTarget = false;
            }

            return canBeTarget;
        }

        #endregion

        #region implemented abstract members of BaseAddEdgeStateMachine

        /// <summary>
        /// Creation is allowed only if the workspace menu grants access to the BlockAggregation
        /// type or to one of its sub-stereotypes.
        /// </summary>
        public override bool HasRightToCreateSemanticElement()
        {
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation");
        }

        #endregion Methods
    }
}
