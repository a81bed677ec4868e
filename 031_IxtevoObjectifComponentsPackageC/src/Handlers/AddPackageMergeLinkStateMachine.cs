/*
 * Handles drawing a package merge link in a package diagram, including joining a new merge onto an
 * existing edge. In the plain case, CreateEdge builds the semantic merge on the temporary edge:
 * the target package receives and the source package is merged. The split handlers turn a simple
 * merge link into a shared trunk with two unique parts, one for the old relationship and one for
 * the new one. The shared-part handlers add a unique part to a trunk that already exists. Each
 * write path shows a wait cursor during its service call and clears the temporary view models in a
 * finally block. The part helpers act only on package merge part types and return null, or do
 * nothing, for any other type.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    /// <summary>
    /// State machine used to automatically build a PackageMerge edge.
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "PackageMergeLinks")]
    public class AddPackageMergeLinkStateMachine : AddEdgeStateMachine<PackageMergeLinkViewModel>
    {
        /// <summary>
        /// Called when OK, after a temporary view model composition.
        /// </summary>
        protected override void CreateEdge(GraphNodeViewModel targetNode)
        {
            //View model creation (persisted after OK in ViewModel.AddInSemanticModel)
            TmpEdgeViewModel.PackageMerge = new PackageMergeLinkSingleSemanticViewModel();

            // Initialised from the source's semantic id. The target becomes the receiving package
            // and the source the merged one, so dragging from package A to package B makes B
            // receive A.
            TmpEdgeViewModel.PackageMerge.InitNew(SourceNode.SemanticElementId, TmpEdgeViewModel);
            TmpEdgeViewModel.PackageMerge.ReceivingPackageId = targetNode.SemanticElementId;
            TmpEdgeViewModel.PackageMerge.MergedPackageId = SourceNode.SemanticElementId;

            //Labels init according to routing strategy
			TmpEdgeViewModel.IsSourceLabelVisible = true;
			TmpEdgeViewModel.IsTargetLabelVisible = true;
			TmpEdgeViewModel.IsEdgeLabelVisible = true;

            // Runs after all three label flags are set to visible, so label setup sees them as
            // visible.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            // The finally block clears the temporary view models and restores the cursor even if
            // Save throws.
            try
            {
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageMergeLinkViewModel));
				Save();
            }
            finally
            {
                ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Gets if the default node kind we must check is of this edge -> This test is heavy, so by default we don't check it => this method can optimize this ...
        /// </summary>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            string sourceNodeTypeName = sourceNode.GetType().FullName;

            bool result = false;

            // Exact type-name match: only package nodes can start a merge link.
            if (sourceNodeTypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageNodeViewModel")
            {
                result = true;
            }

            return result;
        }

        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            string targetNodeTypeName = targetNode.GetType().FullName;
            string sourceNodeType = sourceNode.GetType().FullName;

            bool result = false;

            // The result is true only for a package node target. The same-package check below then
            // overrides it, so two nodes showing the same package cannot be merged even when their
            // node ids differ.
            if (targetNodeTypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageNodeViewModel")
            {
                //Ok if same kind !
                result = true;
            }

            //Another special case: Can not relate the same package !
            if (sourceNode.SemanticElementId == targetNode.SemanticElementId)
            {
                result = false;
            }

            if (ClickedEdgePart == null && targetNode.Id != sourceNode.Id)
            {
                PackageDiagramWindowModel packageDiagram = targetNode.ParentDiagram as PackageDiagramWindowModel;

                if (packageDiagram != null)
                {
                    foreach (PackageMergeLinkViewModel packageMergeLink in packageDiagram.PackageMergeLinks)
                    {
                    }
                }
			}

            return result;
        }

        protected override EdgeJoinConstraintKind EdgeJoinConstraint
		{
			//Multi-edges on package merge links not common ==> forbidden at least for now ...
			get { return EdgeJoinConstraintKind.Forbidden; }
		}

        /// <summary>
        /// Delegates only when the part is a package merge shared part, always passing true. Any
        /// other part type yields null.
        /// </summary>
        protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart)
        {
            MultiEdgeSharedPartViewModel newEdgePart = null;

            if (edgePart is PackageMergeLinkSharedPartViewModel)
            {
                newEdgePart = ((PackageMergeLinkSharedPartViewModel)edgePart).CreateItemInFollowingMergeSharedParts(true);
			}

            return newEdgePart;
        }


        /// <summary>
        /// Follows the same rule as the shared-part helper above: only a package merge shared part
        /// creates the unique part, otherwise the result is null.
        /// </summary>
        protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart)
        {
            MultiEdgeUniquePartViewModel newEdgePart = null;

            if (edgePart is PackageMergeLinkSharedPartViewModel)
            {
                newEdgePart = ((PackageMergeLinkSharedPartViewModel)edgePart).CreateItemInUniqueMergeParts(true);
            }

			return newEdgePart;
        }

        /// <summary>
        /// The type of partToRemove decides which list it leaves: unique parts leave the unique
        /// merge parts, shared parts leave the following shared parts. Any other parent or part
        /// type is ignored without error.
        /// </summary>
        protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove)
        {
            if (parentEdgePart is PackageMergeLinkSharedPartViewModel)
            {
                if (partToRemove is PackageMergeLinkUniquePartViewModel)
                {
                    ((PackageMergeLinkSharedPartViewModel)parentEdgePart).RemoveItemFromUniqueMergeParts((PackageMergeLinkUniquePartViewModel)partToRemove);
                }
                else if (partToRemove is PackageMergeLinkSharedPartViewModel)
                {
                    ((PackageMergeLinkSharedPartViewModel)parentEdgePart).RemoveItemFromFollowingMergeSharedParts((PackageMergeLinkSharedPartViewModel)partToRemove);
                }
            }
        }

        /// <summary>
        /// Used when a new merge from SourceNode is drawn onto an existing simple link. The simple
        /// link becomes a shared trunk at SourceNode, with one unique part keeping the old target
        /// and one for the new target. Example: an existing link A→B and a new target C give a
        /// trunk at A with unique parts to B and to C.
        /// </summary>
        protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode)
        {
            //Link halved = explode into shared part + unique part towards targetClass
            PackageMergeLinkViewModel oldPackageMergeLink = ClickedEdgePart.Edge as PackageMergeLinkViewModel;

            PackageMergeLinkUniquePartViewModel newUniquePart = TmpUniquePartForNewRelationship as PackageMergeLinkUniquePartViewModel;
            PackageMergeLinkUniquePartViewModel oldUniquePart = TmpUniquePartForOldRelationship as PackageMergeLinkUniquePartViewModel;

            // The new relationship gets a fresh merge: the new target receives, the source is
            // merged, and the stereotype is copied from the old link.
            newUniquePart.IsUniqueLabelVisible = true;
            newUniquePart.UniqueNodeId = targetNode.EntityId;
            newUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
            {
                Name = "",

                ReceivingPackageId = targetNode.SemanticElementId,
                MergedPackageId = SourceNode.SemanticElementId,
                StereoTypeId = oldPackageMergeLink.PackageMerge.StereoTypeId
            };

            // InitNew gives the new merge a fresh identity. Below, Init reuses the old merge's
            // EntityId and OwnerEntityId, so the existing relationship keeps its identity inside
            // the old unique part.
            newUniquePart.PackageMerge.InitNew(SourceNode.SemanticElementId);

            oldUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
            {
                Name = oldPackageMergeLink.PackageMerge.Name,
                ReceivingPackageId = oldPackageMergeLink.PackageMerge.ReceivingPackageId,
                MergedPackageId = oldPackageMergeLink.PackageMerge.MergedPackageId,
                StereoTypeId = oldPackageMergeLink.PackageMerge.StereoTypeId
            };
            oldUniquePart.PackageMerge.Init(oldPackageMergeLink.PackageMerge.EntityId, oldPackageMergeLink.PackageMerge.OwnerEntityId);
            // The old unique part stays attached to the old link's target node.
            oldUniquePart.UniqueNodeId = oldPackageMergeLink.TargetNodeId;

            //Label info update from simple to unique
            oldUniquePart.IsUniqueLabelVisible = oldPackageMergeLink.IsTargetLabelVisible;
            // The label position is copied only when the old target label was visible; otherwise
            // the unique label keeps its defaults.
            if (oldUniquePart.IsUniqueLabelVisible == true)
            {
                oldUniquePart.UniqueLabelAnchor = oldPackageMergeLink.TargetLabelAnchor;
                oldUniquePart.UniqueLabelX = oldPackageMergeLink.TargetLabelX;
                oldUniquePart.UniqueLabelY = oldPackageMergeLink.TargetLabelY;
            }

            //old edge part operation        
            oldPackageMergeLink.PackageMerge = null;

            oldUniquePart.UniqueNodeId = oldPackageMergeLink.TargetNodeId;
            // The old link's target label is the source for the unique label info. This runs after
            // the link's own merge has been cleared.
            oldUniquePart.UpdateLabelInfo(LabelType.Unique, oldPackageMergeLink, LabelType.Target);

            // The old link now acts as the trunk: it joins at its source shared part, its common
            // node is SourceNode, and its plain source and target ids are cleared.
            oldPackageMergeLink.CurrentEdgeJoinKind = EdgeJoinKind.SourceSharedPart;
            oldPackageMergeLink.CommonNodeId = SourceNode.EntityId;
            oldPackageMergeLink.SourceNodeId = null;
            oldPackageMergeLink.TargetNodeId = null;

			//To force constraints (Because of the bug with MergedPackage attribute that has no name and thus, never consider the diagram when checking constraints according to relationship choosed by user)
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(newUniquePart, LabelType.Unique, true);
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Common, false);

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageMergeLinkViewModel));

				// The clicked part, now reshaped, is passed as both arguments so the update and
				// its query result both refer to that same part.
				ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart);
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }

        /// <summary>
        /// Used when the clicked edge already has a shared part. Only one new unique part, to the
        /// target, is built. Its stereotype is read from the existing link's first end part, and
        /// the cast requires that part to be a package merge unique part.
        /// </summary>
        protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode)
        {
            //Previous existing shared part, modify its source node (Shared)
            PackageMergeLinkViewModel existingPackageMergeLink = ClickedEdgePart.Edge as PackageMergeLinkViewModel;

            PackageMergeLinkUniquePartViewModel newUniquePart = TmpUniquePartForNewRelationship as PackageMergeLinkUniquePartViewModel;

            newUniquePart.IsUniqueLabelVisible = true;
            newUniquePart.UniqueNodeId = targetNode.EntityId;
            newUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
			{
                MergedPackageId = SourceNode.SemanticElementId,
                ReceivingPackageId = targetNode.SemanticElementId,
                StereoTypeId = ((PackageMergeLinkUniquePartViewModel)existingPackageMergeLink.FirstEndPart).PackageMerge.StereoTypeId
            };
			newUniquePart.PackageMerge.InitNew(SourceNode.SemanticElementId);

            IList<ViewModel> customParameters;
            string serviceMethodName;
            GraphEdgePartViewModel newEdgeToOperateOn;
            // Fills the service method name, custom parameters and edge to act on. These are used
            // only in the non-append branch below.
            PrepareServiceCall(newUniquePart, existingPackageMergeLink, out customParameters, out serviceMethodName, out newEdgeToOperateOn);

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageMergeLinkViewModel));

				// When appending to a shared part, the new unique part is inserted at index 0 of
				// the clicked part's UniqueMergeParts. Otherwise the edge model service runs the
				// operation chosen by PrepareServiceCall.
				if (Scenario == ScenarioKind.AppendToSharedPart) //Insertion à une place donnée
				{
					ViewModelService.InsertViewModelAndQueryResult<PackageMergeLinkUniquePartViewModel>(ClickedEdgePart, newUniquePart, "UniqueMergeParts", 0, false);
				}
				else
				{
					ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", serviceMethodName, ClickedEdgePart, customParameters, new[] { newEdgeToOperateOn });
				}
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }


        /// <summary>
        /// Mirror of the target-side split, working on the entered edge part. Example: an existing
        /// A→B and a new source C drawn onto it give a trunk at B with unique parts from A and from
        /// C, where B receives both merges.
        /// </summary>
        protected override void SplitSimpleEdgeTowardsSourceNode()
        {
            PackageMergeLinkViewModel oldPackageMergeLink = EnteredEdgePart as PackageMergeLinkViewModel;
            PackageMergeLinkUniquePartViewModel newUniquePart = TmpUniquePartForNewRelationship as PackageMergeLinkUniquePartViewModel;
            PackageMergeLinkUniquePartViewModel oldUniquePart = TmpUniquePartForOldRelationship as PackageMergeLinkUniquePartViewModel;

            newUniquePart.IsUniqueLabelVisible = true;
            newUniquePart.UniqueNodeId = SourceNode.EntityId;

            // The new merge keeps the old link's receiving package and makes SourceNode the merged
            // package.
            newUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
			{
                ReceivingPackageId = oldPackageMergeLink.PackageMerge.ReceivingPackageId,
                MergedPackageId = SourceNode.SemanticElementId,
                StereoTypeId = oldPackageMergeLink.PackageMerge.StereoTypeId
            };

            newUniquePart.PackageMerge.InitNew(SourceNode.SemanticElementId);


            oldUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
			{
                Name = oldPackageMergeLink.PackageMerge.Name,
                ReceivingPackageId = oldPackageMergeLink.PackageMerge.ReceivingPackageId,
                MergedPackageId = oldPackageMergeLink.PackageMerge.MergedPackageId,
                StereoTypeId = oldPackageMergeLink.PackageMerge.StereoTypeId
            };
            oldUniquePart.PackageMerge.Init(oldPackageMergeLink.PackageMerge.EntityId, oldPackageMergeLink.PackageMerge.OwnerEntityId);
            // The old unique part stays on the old link's source node, and its label comes from
            // the old source label.
            oldUniquePart.UniqueNodeId = oldPackageMergeLink.SourceNodeId;

            //Label info update from simple to unique
            oldUniquePart.IsUniqueLabelVisible = oldPackageMergeLink.IsSourceLabelVisible;
            if (oldUniquePart.IsUniqueLabelVisible == true)
            {
                oldUniquePart.UniqueLabelAnchor = oldPackageMergeLink.SourceLabelAnchor;
                oldUniquePart.UniqueLabelX = oldPackageMergeLink.SourceLabelX;
                oldUniquePart.UniqueLabelY = oldPackageMergeLink.SourceLabelY;
            }

            //old edge part operation
            oldPackageMergeLink.PackageMerge = null;

            oldUniquePart.UniqueNodeId = oldPackageMergeLink.SourceNodeId;
            oldUniquePart.UpdateLabelInfo(LabelType.Unique, oldPackageMergeLink, LabelType.Source);

            // The trunk now joins at its target shared part, and its common node is the old
            // target, which is the receiving package.
            oldPackageMergeLink.CurrentEdgeJoinKind = EdgeJoinKind.TargetSharedPart;
            oldPackageMergeLink.CommonNodeId = oldPackageMergeLink.TargetNodeId;
            oldPackageMergeLink.SourceNodeId = null;
            oldPackageMergeLink.TargetNodeId = null;

			//To force constraints (Because of the bug with MergingPackage attribute that has no name and thus, never consider the diagram when checking constraints according to relationship choosed by user)
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(newUniquePart, LabelType.Unique, true);
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Common, false);

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageMergeLinkViewModel));

				// Unlike the target-side split, the update is sent for the old link itself rather
				// than for ClickedEdgePart.
				ViewModelService.UpdateViewModelAndQueryResult(oldPackageMergeLink, oldPackageMergeLink);
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }

        /// <summary>
        /// Used when the new source joins an existing shared part. The receiving package is the
        /// existing edge's common node, and SourceNode becomes the merged package.
        /// </summary>
        protected override void HandleSharedPartTowardsSourceNode()
        {
            PackageMergeLinkViewModel edgeToOperateOn = ClickedEdgePart.Edge as PackageMergeLinkViewModel;
            PackageMergeLinkUniquePartViewModel newUniquePart = TmpUniquePartForNewRelationship as PackageMergeLinkUniquePartViewModel;

            GraphNodeViewModel commonNode = edgeToOperateOn.GetCommonNode();
            newUniquePart.IsUniqueLabelVisible = true;
            newUniquePart.UniqueNodeId = SourceNode.EntityId;
            newUniquePart.PackageMerge = new PackageMergeLinkUniqueSemanticViewModel
			{
                ReceivingPackageId = commonNode.SemanticElementId,
                MergedPackageId = SourceNode.SemanticElementId,
                StereoTypeId = ((PackageMergeLinkUniquePartViewModel)edgeToOperateOn.FirstEndPart).PackageMerge.StereoTypeId
            };
            newUniquePart.PackageMerge.InitNew(SourceNode.SemanticElementId);

            IList<ViewModel> customParameters;
            string serviceMethodName;
            GraphEdgePartViewModel newEdgeToOperateOn;
            PrepareServiceCall(newUniquePart, edgeToOperateOn, out customParameters, out serviceMethodName, out newEdgeToOperateOn);

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageMergeLinkViewModel));

				// Same branching as in HandleSharedPartTowardsTargetNode: either insert at index 0
				// or run the operation from PrepareServiceCall.
				if (Scenario == ScenarioKind.AppendToSharedPart) //Insertion à une place donnée
				{
					ViewModelService.InsertViewModelAndQueryResult<PackageMergeLinkUniquePartViewModel>(ClickedEdgePart, newUniquePart, "UniqueMergeParts", 0, false);
				}
				else
				{
					ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", serviceMethodName,
						ClickedEdgePart, customParameters, new[] { newEdgeToOperateOn });
				}
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
        }

        /// <summary>
        /// The new shared part is marked temporary, so it is not persisted. It is initialised with
        /// the edge's entity id and attached as the edge's topmost shared part before being
        /// returned.
        /// </summary>
        protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge)
        {
            PackageMergeLinkSharedPartViewModel createdSharedPart = new PackageMergeLinkSharedPartViewModel();
            createdSharedPart.IsTemporary = true; //Not persisted
            createdSharedPart.InitNew(edge.EntityId, edge);

            edge.TopmostSharedPart = createdSharedPart;

            return createdSharedPart;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // The right depends on workspace menu access to create the package merge entity type;
            // null is passed for the stereotype argument.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge", null);
        }
    }
}
