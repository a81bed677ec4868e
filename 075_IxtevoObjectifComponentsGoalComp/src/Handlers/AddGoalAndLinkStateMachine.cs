using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers {
    /// <summary>
    /// CreateGoalAndCommand state machine implementation.
    /// 
    /// <para>The command is initialized from the selection of a GoalNodeViewModel
    /// in a GoalDiagram.</para>
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "GoalAndLinks")]
    public class AddGoalAndLinkStateMachine : AddEdgeStateMachine<GoalAndLinkViewModel> {

        #region Methods

        /// <see cref="AddEdgeStateMachine`1">
        /// <para>
        /// In case of the GoalAndEdge, it is set to Unary value.
        /// </para>
        /// </see>
        protected override EdgeJoinConstraintKind EdgeJoinConstraint {
            // Each link joins exactly one source goal to one target goal, so the base machine
            // never builds a many-to-many join for this link type.
            get {
                return EdgeJoinConstraintKind.UnaryEdgeJoinConstraint;
            }
        }

        /// <see cref="AddEdgeStateMachine`1.CreateEdge">
        /// <para>
        /// In case of the GoalAndEdge, simply a new instance of <see cref="GoalAndRelationshipViewModel"/>
        /// is created since there is only one relationship in between the two
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see>.
        /// </para>
        /// </see>
        protected override void CreateEdge(GraphNodeViewModel targetNode) {
            // The relationship is keyed to the target goal through InitNew, while the source and
            // target ids below record the direction from the clicked source to the chosen target.
            GoalAndRelationshipViewModel goalAndRel = new GoalAndRelationshipViewModel();
            goalAndRel.InitNew(targetNode.SemanticElementId);

            goalAndRel.SourceGoalId = SourceNode.SemanticElementId;
            goalAndRel.TargetGoalId = targetNode.SemanticElementId;
            goalAndRel.Name = string.Empty;

            // The relationship must be attached before labels are initialised and before saving,
            // so that both see the full edge.
            TmpEdgeViewModel.GoalAndRelationship = goalAndRel;

            // Labels are placed on the temporary edge before the save, so the stored edge already
            // carries its label positions.
            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            try {				
                // The cursor override sits inside the try so that the finally block always resets
                // it, even when the save throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalAndLinkViewModel));
                // 4 Save the	changes
                Save();
            }
            finally {
                // 5 Remove non strongly related object from the context
                ClearTempViewModels();

                // 6 Refresh the user interface
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <see cref="AddEdgeStateMachine`1.CanHaveAsSourceNode">
        /// <para>
        /// This <see cref="ViewModel">ViewModel</see> can have as source node only a <see cref="GoalNodeViewModel">GoalNodeViewModel</see>.
        /// </para>
        /// </see>
        protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode) {
            string classFullName = sourceNode.GetType().FullName;
            bool okAsNode = false;

            // The test compares the exact runtime type name, so a subclass of GoalNodeViewModel is
            // rejected as a source.
            if (classFullName.Equals(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")) {
                okAsNode = true;
            }
            return okAsNode;
        }
		
        /// <see cref="AddEdgeStateMachine`1.CanHaveAsTargetNode">
        /// <para>
        /// Only a <see cref="GoalNodeViewModel">GoalNodeViewModel</see> can have as target node another 
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see>. Additionaly, two 
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see> can not be the source and the target
        /// of two <see cref="GoalAndLinkViewModel">GoalAndLinkViewModel</see> at the same time.
        /// </para>
        /// </see>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
            string classFullName = targetNode.GetType().FullName;
            string classFullNameSource = sourceNode.GetType().FullName;
            bool okAsTarget = false;

            // The target must have exactly this runtime type; subclasses and other node kinds fail
            // the test.
            if (classFullName.Equals(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")) {
                okAsTarget = true;
            }

            // Two nodes sharing a semantic element count as the same goal, which rules out
            // self-links even between two different diagram nodes of one goal.
            if (!okAsTarget || sourceNode.SemanticElementId == targetNode.SemanticElementId) {
                return false;
            }

            // Only one AND link may join a given pair of goals; a second attempt between them is
            // refused here.
            if (sourceNode.HasEdgeBetween<GoalAndLinkViewModel>(targetNode)) {
                return false;
            }
            return (true);
        }

        /// <see cref="AddEdgeStateMachine`1.CreateItemInNextSharedParts">
        /// <para>
        /// Parameter is checked to be a <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see>.
        /// <see cref="GoalAndSharedPartViewModel.CreateItemInFollowingGoalAndSharedParts">Creates an item</see>
        /// in its <see cref="GoalAndSharedPartViewModel.FollowingGoalAndSharedParts">FollowingGoalAndSharedParts</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart) {
            MultiEdgeSharedPartViewModel freshPart = null;

            // Any part that is not an AND shared part yields null, which the caller has to handle.
            if (edgePart is GoalAndSharedPartViewModel) {
                freshPart = ((GoalAndSharedPartViewModel)edgePart).CreateItemInFollowingGoalAndSharedParts(true);
            }
            return freshPart;
        }

        /// <see cref="AddEdgeStateMachine`1.CreateItemInUniqueParts">
        /// <para>
        /// Parameter is checked to be a <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see>.
        /// <see cref="GoalAndSharedPartViewModel.CreateItemInUniqueGoalAndParts">Creates an item</see>
        /// in its <see cref="GoalAndSharedPartViewModel.UniqueGoalAndParts">UniqueGoalAndParts</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart) {
            MultiEdgeUniquePartViewModel freshPart = null;

            // A non-matching part gives null, and no unique part is created.
            if (edgePart is GoalAndSharedPartViewModel) {
                freshPart = ((GoalAndSharedPartViewModel)edgePart).CreateItemInUniqueGoalAndParts(true);
            }
            return freshPart;
        }

        /// <see cref="AddEdgeStateMachine`1.CreateTopmostSharedPart">
        /// <para>
        /// A <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see> is created. Its <see cref="ViewModel.IsTemporary">IsTemporary</see>
        /// property is set in order not to be registered in the <see cref="ViewModelContext">ViewModelContext</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge) {
            // 9 Building the topmost shared part
            GoalAndSharedPartViewModel rootGoalAndSharedPart = new GoalAndSharedPartViewModel();
            // The part is marked temporary before InitNew so that it is never registered in the
            // view model context.
            rootGoalAndSharedPart.IsTemporary = true;
            rootGoalAndSharedPart.InitNew(edge.EntityId, edge);
            // The edge keeps a reference back to its root shared part, which the later split and
            // branch steps navigate from.
            edge.TopmostSharedPart = rootGoalAndSharedPart;
            return rootGoalAndSharedPart;
        }

        /// <see cref="AddEdgeStateMachine`1.RemovePart">
        /// <para>
        /// Checked to attach parts. Also checks if <paramref name="parentEdgePart"/> is a 
        /// <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see>.
        /// <see cref="GoalAndSharedPartViewModel.RemoveItemFromFollowingGoalAndSharedParts">
        /// Removes the given <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see></see>
        /// from its <see cref="GoalAndSharedPartViewModel.FollowingGoalAndSharedParts">following GoalAndSharedParts</see>,
        /// or <see cref="GoalAndSharedPartViewModel.RemoveItemFromUniqueGoalAndParts">removes the given
        /// <see cref="GoalAndSharedPartViewModel">GoalAndSharedPartViewModel</see></see> from its
        /// <see cref="GoalAndSharedPartViewModel.UniqueGoalAndParts">UniqueGoalAndParts</see>.
        /// </para>
        /// </see>
        protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove) {
            // Parts of any other type are ignored without error, so a mismatched pair leaves both
            // collections unchanged.
            if (parentEdgePart is GoalAndSharedPartViewModel) {
                if (partToRemove is GoalAndUniquePartViewModel) {

                    ((GoalAndSharedPartViewModel)parentEdgePart).RemoveItemFromUniqueGoalAndParts((GoalAndUniquePartViewModel)partToRemove);
                }
                else if (partToRemove is GoalAndSharedPartViewModel) {
                    ((GoalAndSharedPartViewModel)parentEdgePart).RemoveItemFromFollowingGoalAndSharedParts((GoalAndSharedPartViewModel)partToRemove);
                }
            }
        }

        /// <see cref="AddEdgeStateMachine`1.SplitSimpleEdgeTowardsTargetNode">
        /// <para>
        /// Split the <see cref="GoalAndLinkViewModel">GoalAndLinkViewModel</see> it: creates a variable forwarding
        /// initial needed creation variables given by the created <see cref="GoalAndLinkViewModel"/>. We create the
        /// two instances corresponding to new <see cref="GoalAndLinkViewModel">GoalAndLinkViewModel</see>, makes the the
        /// odl <see cref="GoalAndLinkViewModel">GoalAndLinkViewModel</see> points to the common 
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see>. After this preparation loads the corresponding data.
        /// </para>
        /// </see>
        protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode) {
            // This cast and the two below return null on a type mismatch, and the following member
            // accesses would then throw; the base machine must supply AND parts here.
            GoalAndLinkViewModel semanticEdgePart = ClickedEdgePart.Edge as GoalAndLinkViewModel;

            GoalAndUniquePartViewModel uniquePartForNewRelationship = TmpUniquePartForNewRelationship as GoalAndUniquePartViewModel;
            GoalAndUniquePartViewModel uniquePartForOldRelationship = TmpUniquePartForOldRelationship as GoalAndUniquePartViewModel;

            // We nedd to define semantic Goal And Relationship and ownership information.
            uniquePartForNewRelationship.IsUniqueLabelVisible = false;
            // The new branch ends at the target node's diagram entity, while the relationship
            // below stores the semantic goal ids.
            uniquePartForNewRelationship.UniqueNodeId = targetNode.EntityId;

            // Building the new semantic relationship for the new unique part.
            uniquePartForNewRelationship.GoalAndRelationship = new GoalAndRelationshipViewModel();
            uniquePartForNewRelationship.GoalAndRelationship.Name = string.Empty;

            uniquePartForNewRelationship.GoalAndRelationship.TargetGoalId = targetNode.SemanticElementId;
            uniquePartForNewRelationship.GoalAndRelationship.SourceGoalId = SourceNode.SemanticElementId;
            // We do not need to select the kind of relationship, this stereotype is used only once to build up a new edge.
            uniquePartForNewRelationship.GoalAndRelationship.StereoTypeId = semanticEdgePart.GoalAndRelationship.StereoTypeId;

            uniquePartForNewRelationship.GoalAndRelationship.InitNew(targetNode.SemanticElementId);

            // 12 Moving the description of the selected edge part to new one

            uniquePartForOldRelationship.GoalAndRelationship = new GoalAndRelationshipViewModel();
            // A fresh relationship object is filled with the old one's values, and Init reuses its
            // entity and owner ids, so the stored relationship keeps its identity.
            uniquePartForOldRelationship.GoalAndRelationship.Name = semanticEdgePart.GoalAndRelationship.Name;
            uniquePartForOldRelationship.GoalAndRelationship.TargetGoalId = semanticEdgePart.GoalAndRelationship.TargetGoalId;
            uniquePartForOldRelationship.GoalAndRelationship.SourceGoalId = semanticEdgePart.GoalAndRelationship.SourceGoalId;
            uniquePartForOldRelationship.GoalAndRelationship.StereoTypeId = semanticEdgePart.GoalAndRelationship.StereoTypeId;
            uniquePartForOldRelationship.GoalAndRelationship.Init(semanticEdgePart.GoalAndRelationship.EntityId, semanticEdgePart.GoalAndRelationship.OwnerEntityId);

            // The old target label moves to the unique part only when it was visible; otherwise
            // its anchor and coordinates are dropped.
            uniquePartForOldRelationship.IsUniqueLabelVisible = semanticEdgePart.IsTargetLabelVisible;

            if (uniquePartForOldRelationship.IsUniqueLabelVisible) {
                uniquePartForOldRelationship.UniqueLabelAnchor = semanticEdgePart.TargetLabelAnchor;
                uniquePartForOldRelationship.UniqueLabelX = semanticEdgePart.TargetLabelX;
                uniquePartForOldRelationship.UniqueLabelY = semanticEdgePart.TargetLabelY;
            }

            // The relationship is detached from the simple edge so that only the unique parts
            // carry it once the edge is split.
            semanticEdgePart.GoalAndRelationship = null;

            // Just checked our unique end type.
            semanticEdgePart.CurrentEdgeJoinKind = EdgeJoinKind.Unary;
            // This must be read before TargetNodeId is cleared below, or the old branch would lose
            // its end node.
            uniquePartForOldRelationship.UniqueNodeId = semanticEdgePart.TargetNodeId;

            // The old edge's target label is copied as the unique part's first label while the
            // edge still holds its target data.
            uniquePartForOldRelationship.UpdateLabelInfo(LabelType.Source, semanticEdgePart, LabelType.Target);

            semanticEdgePart.CurrentEdgeJoinKind = EdgeJoinKind.Unary;
            // After the split, the source node becomes the common node and the edge no longer has
            // its own source or target.
            semanticEdgePart.CommonNodeId = SourceNode.EntityId;
            semanticEdgePart.SourceNodeId = null;
            semanticEdgePart.TargetNodeId = null;
		
            // The new branch's first label is forced with true and the shared part's common label
            // with false.
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(uniquePartForNewRelationship, LabelType.Source, true);

            ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Common, false);
            // 15 The edge models are loaded after setting the view models 
            //    because, we shall connect the unique parts necessary during the service call, and the EdgeModelService.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalAndLinkViewModel));

                // The clicked part is sent back as both the item and the query target, so the
                // service stores the reshaped edge and returns its refreshed state.
                ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart, false, null);
            }
            finally {
                // The temporary parts are cleared even when the update fails, so a failed split
                // leaves no stale objects behind.
                ClearTempViewModels();
             
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <see cref="AddEdgeStateMachine`1.HandleSharedPartTowardsTargetNode">
        /// <para>
        /// Handles the case when the <see cref="GoalAndLinkViewModel">GoalAndLinkViewModel</see> is handled by shared parts.
        /// We create a <see cref="GoalAndUniquePartViewModel">GoalAndUniquePartViewModel,</see> we compute the <see cref="ViewModel">ViewModel</see>
        /// list necessary that will be affected by the action and we call the service corresponding for this handling.
        /// </para>
        /// </see>
        protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode) {
            // This cast returns null if the clicked edge is not an AND link, and the stereotype
            // lookup below would then throw.
            GoalAndLinkViewModel semanticEdgePart = ClickedEdgePart.Edge as GoalAndLinkViewModel;

            GoalAndUniquePartViewModel uniquePartForNewRelationship = TmpUniquePartForNewRelationship as GoalAndUniquePartViewModel;

            // We need to define semantic Goal And Relationship and ownership information.
            uniquePartForNewRelationship.IsUniqueLabelVisible = true;
            uniquePartForNewRelationship.UniqueNodeId = targetNode.EntityId;
            uniquePartForNewRelationship.GoalAndRelationship = new GoalAndRelationshipViewModel();

            uniquePartForNewRelationship.GoalAndRelationship.SourceGoalId = SourceNode.SemanticElementId;
            uniquePartForNewRelationship.GoalAndRelationship.TargetGoalId = targetNode.SemanticElementId;
            // The stereotype comes from the first end part, which is assumed to be an AND unique
            // part holding a relationship.
            uniquePartForNewRelationship.GoalAndRelationship.StereoTypeId = ((GoalAndUniquePartViewModel)semanticEdgePart.FirstEndPart).GoalAndRelationship.StereoTypeId;
            uniquePartForNewRelationship.GoalAndRelationship.Name = string.Empty;
            uniquePartForNewRelationship.GoalAndRelationship.InitNew(targetNode.SemanticElementId);

            // Prepare service call

            IList<ViewModel> viewModels;
            string operationType;
            GraphEdgePartViewModel edgePartToModel;

            // The base class fills in the affected view models, the operation name and the part to
            // model; these feed only the non-split branch.
            PrepareServiceCall(uniquePartForNewRelationship, semanticEdgePart, out viewModels, out operationType, out edgePartToModel);

            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalAndLinkViewModel));
                // In the Split scenario the new part is inserted at index 0 of UniqueGoalAndParts,
                // and the prepared operation is not used.
                if (Scenario == ScenarioKind.SplitSimpleEdge) {
                    ViewModelService.InsertViewModelAndQueryResult<GoalAndUniquePartViewModel>(ClickedEdgePart, uniquePartForNewRelationship, @"UniqueGoalAndParts",
                        0, false, null);
                } else {
                    // In every other scenario the edge model service runs the prepared operation
                    // on the clicked part.
                    ViewModelService.ExecuteOperation(@"Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", operationType, ClickedEdgePart, viewModels, new [] { edgePartToModel }, false, null);
                }
            }
            finally {
                // Clear context
                ClearTempViewModels();
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
		
        /// <see cref="AddEdgeStateMachine`1.GetSourceNodeSemanticElementRequiredAccessKind">
        /// <para>
        /// A <see cref="GoalNodeViewModel">GoalNodeViewModel</see> modification is required.
        /// </para>
        /// </see>
        protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode) {
            // Adding a link counts as a change to the source goal, so modify access is required on
            // it.
            return AccessKind.Write;
        }

        /// <see cref="AddEdgeStateMachine`1.GetTargetNodeSemanticElementRequiredAccessKind">
        /// <para>
        /// The default access kind for adding an edge is required.
        /// </para>
        /// </see>
        protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode) {
            // The target goal only needs the base machine's default access for adding an edge.
            return DefaultAddEdgeAccessKind;
        }

        /// <see cref="BaseAddEdgeStateMachine.HasRightToCreateSemanticElement">
        /// <para>
        /// Checks if the user has the right to create a <see cref="GoalAndRelationshipViewModel">GoalAndRelationshipViewModel</see>.
        /// </para>
        /// </see>
        public override bool HasRightToCreateSemanticElement() {
            // The permission is checked by the AND relationship stereotype name in the current
            // context.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(@"GoalAndRelationship");
        }
		
        #endregion
    
    }
}
