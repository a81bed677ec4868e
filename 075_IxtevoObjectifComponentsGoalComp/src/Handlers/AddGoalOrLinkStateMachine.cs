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
    /// CreateGoalOrCommand state machine implementation.
    /// 
    /// <para>The command is initialized from the selection of a GoalNodeViewModel
    /// in a GoalDiagram.</para>
    /// </summary>
    [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "GoalOrLinks")]
    public class AddGoalOrLinkStateMachine : AddEdgeStateMachine<GoalOrLinkViewModel> {
        

        #region Methods

        /// <see cref="AddEdgeStateMachine`1">
        /// <para>
        /// In case of the GoalOrEdge, it is set to Unary value.
        /// </para>
        /// </see>
        protected override EdgeJoinConstraintKind EdgeJoinConstraint {
            get {
                // OR links, like AND links, join one source goal to one target goal through a
                // unary constraint.
                return EdgeJoinConstraintKind.UnaryEdgeJoinConstraint;
            }
        }

        /// <see cref="AddEdgeStateMachine`1.CreateEdge">
        /// <para>
        /// In case of the GoalOrEdge, simply a new instance of <see cref="GoalOrRelationshipViewModel"/>
        /// is created since there is only one relationship in between the two
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see>.
        /// </para>
        /// </see>
        protected override void CreateEdge(GraphNodeViewModel targetNode) {
            GoalOrRelationshipViewModel goalOrRel = new GoalOrRelationshipViewModel();
            goalOrRel.InitNew(targetNode.SemanticElementId);

            goalOrRel.SourceGoalId = SourceNode.SemanticElementId;
            goalOrRel.TargetGoalId = targetNode.SemanticElementId;
            goalOrRel.Name = string.Empty;

            // The OR relationship is attached before labels are initialised and the edge is saved.
            TmpEdgeViewModel.GoalOrRelationship = goalOrRel;

            ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

            try {				
                // The cursor override sits inside the try so that the finally block always resets
                // it.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalOrLinkViewModel));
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

            // Only the exact runtime type is accepted, so subclasses cannot be sources.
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
        /// of two <see cref="GoalOrLinkViewModel">GoalOrLinkViewModel</see> at the same time.
        /// </para>
        /// </see>
        protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode) {
            string classFullName = targetNode.GetType().FullName;
            string classFullNameSource = sourceNode.GetType().FullName;
            bool okAsTarget = false;

            if (classFullName.Equals(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalNodeViewModel")) {
                okAsTarget = true;
            }

            // Goals are compared by their semantic id, so two diagram nodes for the same goal
            // cannot be linked.
            if (!okAsTarget || sourceNode.SemanticElementId == targetNode.SemanticElementId) {
                return false;
            }

            // Only one OR link may join a pair of goals; an AND link between the same pair does
            // not block it.
            if (sourceNode.HasEdgeBetween<GoalOrLinkViewModel>(targetNode)) {
                return false;
            }
            return (true);
        }

        /// <see cref="AddEdgeStateMachine`1.CreateItemInNextSharedParts">
        /// <para>
        /// Parameter is checked to be a <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see>.
        /// <see cref="GoalOrSharedPartViewModel.CreateItemInFollowingGoalOrSharedParts">Creates an item</see>
        /// in its <see cref="GoalOrSharedPartViewModel.FollowingGoalOrSharedParts">FollowingGoalOrSharedParts</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart) {
            MultiEdgeSharedPartViewModel freshPart = null;

            // Any part that is not an OR shared part yields null.
            if (edgePart is GoalOrSharedPartViewModel) {
                freshPart = ((GoalOrSharedPartViewModel)edgePart).CreateItemInFollowingGoalOrSharedParts(true);
            }
            return freshPart;
        }

        /// <see cref="AddEdgeStateMachine`1.CreateItemInUniqueParts">
        /// <para>
        /// Parameter is checked to be a <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see>.
        /// <see cref="GoalOrSharedPartViewModel.CreateItemInUniqueGoalOrParts">Creates an item</see>
        /// in its <see cref="GoalOrSharedPartViewModel.UniqueGoalOrParts">UniqueGoalOrParts</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart) {
            MultiEdgeUniquePartViewModel freshPart = null;

            if (edgePart is GoalOrSharedPartViewModel) {
                freshPart = ((GoalOrSharedPartViewModel)edgePart).CreateItemInUniqueGoalOrParts(true);
            }
            return freshPart;
        }

        /// <see cref="AddEdgeStateMachine`1.CreateTopmostSharedPart">
        /// <para>
        /// A <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see> is created. Its <see cref="ViewModel.IsTemporary">IsTemporary</see>
        /// property is set in order not to be registered in the <see cref="ViewModelContext">ViewModelContext</see>.
        /// </para>
        /// </see>
        protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge) {
            // 9 Building the topmost shared part
            GoalOrSharedPartViewModel rootGoalOrSharedPart = new GoalOrSharedPartViewModel();
            // The part is marked temporary before InitNew so that it stays out of the view model
            // context.
            rootGoalOrSharedPart.IsTemporary = true;
            rootGoalOrSharedPart.InitNew(edge.EntityId, edge);
            edge.TopmostSharedPart = rootGoalOrSharedPart;
            return rootGoalOrSharedPart;
        }

        /// <see cref="AddEdgeStateMachine`1.RemovePart">
        /// <para>
        /// Checked to attach parts. Also checks if <paramref name="parentEdgePart"/> is a 
        /// <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see>.
        /// <see cref="GoalOrSharedPartViewModel.RemoveItemFromFollowingGoalOrSharedParts">
        /// Removes the given <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see></see>
        /// from its <see cref="GoalOrSharedPartViewModel.FollowingGoalOrSharedParts">following GoalOrSharedParts</see>,
        /// or <see cref="GoalOrSharedPartViewModel.RemoveItemFromUniqueGoalOrParts">removes the given
        /// <see cref="GoalOrSharedPartViewModel">GoalOrSharedPartViewModel</see></see> from its
        /// <see cref="GoalOrSharedPartViewModel.UniqueGoalOrParts">UniqueGoalOrParts</see>.
        /// </para>
        /// </see>
        protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove) {
            // Part types that do not match are ignored without error.
            if (parentEdgePart is GoalOrSharedPartViewModel) {
                if (partToRemove is GoalOrUniquePartViewModel) {

                    ((GoalOrSharedPartViewModel)parentEdgePart).RemoveItemFromUniqueGoalOrParts((GoalOrUniquePartViewModel)partToRemove);
                }
                else if (partToRemove is GoalOrSharedPartViewModel) {
                    ((GoalOrSharedPartViewModel)parentEdgePart).RemoveItemFromFollowingGoalOrSharedParts((GoalOrSharedPartViewModel)partToRemove);
                }
            }
        }

        /// <see cref="AddEdgeStateMachine`1.SplitSimpleEdgeTowardsTargetNode">
        /// <para>
        /// Split the <see cref="GoalOrLinkViewModel">GoalOrLinkViewModel</see> it: creates a variable forwarding
        /// initial needed creation variables given by the created <see cref="GoalOrLinkViewModel"/>. We create the
        /// two instances corresponding to new <see cref="GoalOrLinkViewModel">GoalOrLinkViewModel</see>, makes the the
        /// odl <see cref="GoalOrLinkViewModel">GoalOrLinkViewModel</see> points to the common 
        /// <see cref="GoalNodeViewModel">GoalNodeViewModel</see>. After this preparation loads the corresponding data.
        /// </para>
        /// </see>
        protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode) {
            // These as-casts give null on a type mismatch, and the assignments below would then
            // throw.
            GoalOrLinkViewModel semanticEdgePart = ClickedEdgePart.Edge as GoalOrLinkViewModel;

            GoalOrUniquePartViewModel uniquePartForNewRelationship = TmpUniquePartForNewRelationship as GoalOrUniquePartViewModel;
            GoalOrUniquePartViewModel uniquePartForOldRelationship = TmpUniquePartForOldRelationship as GoalOrUniquePartViewModel;

            // We nedd to define semantic Goal Or Relationship and ownership information.
            uniquePartForNewRelationship.IsUniqueLabelVisible = false;
            uniquePartForNewRelationship.UniqueNodeId = targetNode.EntityId;

            // Building the new semantic relationship for the new unique part.
            uniquePartForNewRelationship.GoalOrRelationship = new GoalOrRelationshipViewModel();
            uniquePartForNewRelationship.GoalOrRelationship.Name = string.Empty;

            uniquePartForNewRelationship.GoalOrRelationship.TargetGoalId = targetNode.SemanticElementId;
            uniquePartForNewRelationship.GoalOrRelationship.SourceGoalId = SourceNode.SemanticElementId;
            // We do not need to select the kind of relationship, this stereotype is used only once to build up a new edge.
            uniquePartForNewRelationship.GoalOrRelationship.StereoTypeId = semanticEdgePart.GoalOrRelationship.StereoTypeId;

            uniquePartForNewRelationship.GoalOrRelationship.InitNew(targetNode.SemanticElementId);

            // 12 Moving the description of the selected edge part to new one

            uniquePartForOldRelationship.GoalOrRelationship = new GoalOrRelationshipViewModel();
            uniquePartForOldRelationship.GoalOrRelationship.Name = semanticEdgePart.GoalOrRelationship.Name;
            uniquePartForOldRelationship.GoalOrRelationship.TargetGoalId = semanticEdgePart.GoalOrRelationship.TargetGoalId;
            uniquePartForOldRelationship.GoalOrRelationship.SourceGoalId = semanticEdgePart.GoalOrRelationship.SourceGoalId;
            uniquePartForOldRelationship.GoalOrRelationship.StereoTypeId = semanticEdgePart.GoalOrRelationship.StereoTypeId;
            // Init reuses the old entity and owner ids, so the existing OR relationship keeps its
            // identity.
            uniquePartForOldRelationship.GoalOrRelationship.Init(semanticEdgePart.GoalOrRelationship.EntityId, semanticEdgePart.GoalOrRelationship.OwnerEntityId);

            uniquePartForOldRelationship.IsUniqueLabelVisible = semanticEdgePart.IsTargetLabelVisible;

            if (uniquePartForOldRelationship.IsUniqueLabelVisible) {
                uniquePartForOldRelationship.UniqueLabelAnchor = semanticEdgePart.TargetLabelAnchor;
                uniquePartForOldRelationship.UniqueLabelX = semanticEdgePart.TargetLabelX;
                uniquePartForOldRelationship.UniqueLabelY = semanticEdgePart.TargetLabelY;
            }

            // The relationship is removed from the simple edge, and from here only the unique
            // parts carry it.
            semanticEdgePart.GoalOrRelationship = null;

            // Just checked our unique end type.
            semanticEdgePart.CurrentEdgeJoinKind = EdgeJoinKind.Unary;
            // This must be read before TargetNodeId is set to null below.
            uniquePartForOldRelationship.UniqueNodeId = semanticEdgePart.TargetNodeId;

            uniquePartForOldRelationship.UpdateLabelInfo(LabelType.Source, semanticEdgePart, LabelType.Target);

            semanticEdgePart.CurrentEdgeJoinKind = EdgeJoinKind.Unary;
            // The source node becomes the common node of the split edge.
            semanticEdgePart.CommonNodeId = SourceNode.EntityId;
            semanticEdgePart.SourceNodeId = null;
            semanticEdgePart.TargetNodeId = null;
		
            ParentDiagram.RoutingStrategy.ForceLabelConstraints(uniquePartForNewRelationship, LabelType.Source, true);

            ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Common, false);
            // 15 The edge models are loaded after setting the view models 
            //    because, we shall connect the unique parts necessary during the service call, and the EdgeModelService.
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalOrLinkViewModel));

                // The view models are fully set before the service call, because the unique parts
                // are connected during that call.
                ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart, false, null);
            }
            finally {
                ClearTempViewModels();
             
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <see cref="AddEdgeStateMachine`1.HandleSharedPartTowardsTargetNode">
        /// <para>
        /// Handles the case when the <see cref="GoalOrLinkViewModel">GoalOrLinkViewModel</see> is handled by shared parts.
        /// We create a <see cref="GoalOrUniquePartViewModel">GoalOrUniquePartViewModel,</see> we compute the <see cref="ViewModel">ViewModel</see>
        /// list necessary that will be affected by the action and we call the service corresponding for this handling.
        /// </para>
        /// </see>
        protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode) {
            GoalOrLinkViewModel semanticEdgePart = ClickedEdgePart.Edge as GoalOrLinkViewModel;

            GoalOrUniquePartViewModel uniquePartForNewRelationship = TmpUniquePartForNewRelationship as GoalOrUniquePartViewModel;

            // We nedd to define semantic Goal Or Relationship and ownership information.
            uniquePartForNewRelationship.IsUniqueLabelVisible = true;
            uniquePartForNewRelationship.UniqueNodeId = targetNode.EntityId;
            uniquePartForNewRelationship.GoalOrRelationship = new GoalOrRelationshipViewModel();

            uniquePartForNewRelationship.GoalOrRelationship.SourceGoalId = SourceNode.SemanticElementId;
            uniquePartForNewRelationship.GoalOrRelationship.TargetGoalId = targetNode.SemanticElementId;
            // The stereotype is read from the first end part, which must be an OR unique part.
            uniquePartForNewRelationship.GoalOrRelationship.StereoTypeId = ((GoalOrUniquePartViewModel)semanticEdgePart.FirstEndPart).GoalOrRelationship.StereoTypeId;
            uniquePartForNewRelationship.GoalOrRelationship.Name = string.Empty;
            uniquePartForNewRelationship.GoalOrRelationship.InitNew(targetNode.SemanticElementId);

            // Prepare service call

            IList<ViewModel> viewModels;
            string operationType;
            GraphEdgePartViewModel edgePartToModel;

            PrepareServiceCall(uniquePartForNewRelationship, semanticEdgePart, out viewModels, out operationType, out edgePartToModel);

            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal, typeof(GoalOrLinkViewModel));
                // The Split scenario inserts the new part at the head of UniqueGoalOrParts, and
                // every other scenario runs the prepared edge model operation.
                if (Scenario == ScenarioKind.SplitSimpleEdge) {
                    ViewModelService.InsertViewModelAndQueryResult<GoalOrUniquePartViewModel>(ClickedEdgePart, uniquePartForNewRelationship, @"UniqueGoalOrParts",
                        0, false, null);
                } else {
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
            // Linking from a goal requires modify access on that source goal.
            return AccessKind.Write;
        }

        /// <see cref="AddEdgeStateMachine`1.GetTargetNodeSemanticElementRequiredAccessKind">
        /// <para>
        /// The default access kind for adding an edge is required.
        /// </para>
        /// </see>
        protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode) {
            return DefaultAddEdgeAccessKind;
        }

        /// <see cref="BaseAddEdgeStateMachine.HasRightToCreateSemanticElement">
        /// <para>
        /// Checks if the user has the right to create a <see cref="GoalOrRelationshipViewModel">GoalOrRelationshipViewModel</see>.
        /// </para>
        /// </see>
        public override bool HasRightToCreateSemanticElement() {
            // The permission is checked by the OR relationship stereotype name.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(@"GoalOrRelationship");
        }
		
        #endregion
    
    }
}
