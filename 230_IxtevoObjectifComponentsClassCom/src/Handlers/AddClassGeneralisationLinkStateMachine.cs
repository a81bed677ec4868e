/*
 * Drives the creation of a generalisation edge between two class nodes of a class diagram, through
 * overrides that the AddEdgeStateMachine base calls. The node dragged from becomes the superclass
 * and the node released on becomes the subclass; a new relationship either gets its own edge or
 * joins an existing multi-edge. A multi-edge has shared parts and unique parts, so these overrides
 * create and remove those parts, split a plain edge into a shared trunk with two branches, or add
 * a branch to a trunk that already exists. Every path that calls the view model service sets a
 * busy cursor first and, in a finally block, clears the temporary view models and resets the
 * cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
	//--------------------------------------------------------------
	//
	/// <summary>
	/// <c>AddClassGeneralisationLinkStateMachine</c> is the state machine
	/// for creating a class generalisation link in a class diagram.
	/// </summary>
	//--------------------------------------------------------------
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassGeneralisationLinks")]
	public class AddClassGeneralisationLinkStateMachine : AddEdgeStateMachine<ClassGeneralisationLinkViewModel>
	{
		/// <inheritdoc />
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			//-----------------
			// new semantic part
			//-----------------
			ClassGeneralisationLinkSemanticViewModel newRelationship = new ClassGeneralisationLinkSemanticViewModel();
			// InitNew receives the target's semantic id, which is the same value that SubClassId
			// gets below.
			newRelationship.InitNew(targetNode.SemanticElementId);
			newRelationship.AccessType = AccessRight.ACCESS_PUBLIC;
			// The direction comes from the drag: dragging from Animal to Dog records Animal as
			// SuperClassId and Dog as SubClassId.
			newRelationship.SuperClassId = SourceNode.SemanticElementId;
			newRelationship.SubClassId = targetNode.SemanticElementId;
			newRelationship.Name = "";

			//-----------------
			// new unique part
			//-----------------
			TmpEdgeViewModel.Generalisation = newRelationship;
			// All three labels start hidden, and then the routing strategy sets up their initial
			// placement on the temporary edge.
			TmpEdgeViewModel.IsSourceLabelVisible = false;
			TmpEdgeViewModel.IsTargetLabelVisible = false;
			TmpEdgeViewModel.IsEdgeLabelVisible = false;
			base.ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

			// The finally block clears the temporary view models and restores the cursor even if
			// Save throws, so a failed save leaves no busy cursor or temporary edge behind.
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ClassGeneralisationLinkViewModel));
				Save();
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <inheritdoc />
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			// The check compares the exact runtime type name, so a subclass of
			// ClassDiagramClassNodeViewModel would not be accepted as a source.
			string sourceType = sourceNode.GetType().FullName;

			bool result = false;
			if (sourceType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
			{
				result = true;
			}

			return result;
		}

		/// <inheritdoc />
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string targetType = targetNode.GetType().FullName;

			bool result = false;
			if (targetType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
			{
				result = true;
			}

			// A link from a class to itself is rejected by semantic id, even when two separate
			// nodes on the diagram show the same class.
			if (!result || sourceNode.SemanticElementId == targetNode.SemanticElementId)
			{
				return false;
			}

			//Don't allow multiple classifier links to same target.
			return !sourceNode.HasEdgeBetween<ClassGeneralisationLinkViewModel>(targetNode);
		}

		/// <inheritdoc />
		protected override EdgeJoinConstraintKind EdgeJoinConstraint
		{
			get
			{
				return EdgeJoinConstraintKind.Vertical;
			}
		}

		/// <inheritdoc />
		protected override MultiEdgeSharedPartViewModel CreateItemInNextSharedParts(MultiEdgeSharedPartViewModel edgePart)
		{
			// Any shared part that is not a ClassGeneralisationSharedPartViewModel yields null.
			MultiEdgeSharedPartViewModel result = null;

			if (edgePart is ClassGeneralisationSharedPartViewModel)
			{
				result = ((ClassGeneralisationSharedPartViewModel)edgePart).CreateItemInFollowingClassGenSharedParts(true);
			}

			return result;
		}

		/// <inheritdoc />
		protected override MultiEdgeUniquePartViewModel CreateItemInUniqueParts(MultiEdgeSharedPartViewModel edgePart)
		{
			MultiEdgeUniquePartViewModel result = null;

			if (edgePart is ClassGeneralisationSharedPartViewModel)
			{
				result = ((ClassGeneralisationSharedPartViewModel)edgePart).CreateItemInUniqueClassGenParts(true);
			}

			return result;
		}

		/// <inheritdoc />
		protected override void RemovePart(MultiEdgeSharedPartViewModel parentEdgePart, GraphEdgePartViewModel partToRemove)
		{
			// Parts of any other type are ignored, and no error is raised.
			if (parentEdgePart is ClassGeneralisationSharedPartViewModel)
			{
				if (partToRemove is ClassGeneralisationUniquePartViewModel)
				{
					ClassGeneralisationSharedPartViewModel classGeneralisationSharedPartVM = (ClassGeneralisationSharedPartViewModel)parentEdgePart;
					classGeneralisationSharedPartVM.RemoveItemFromUniqueClassGenParts((ClassGeneralisationUniquePartViewModel)partToRemove);
				}
				else if (partToRemove is ClassGeneralisationSharedPartViewModel)
				{
					ClassGeneralisationSharedPartViewModel classGeneralisationSharedPartViewModel = (ClassGeneralisationSharedPartViewModel)parentEdgePart;
					classGeneralisationSharedPartViewModel.RemoveItemFromFollowingClassGenSharedParts((ClassGeneralisationSharedPartViewModel)partToRemove);
				}
			}
		}

		/// <inheritdoc />
		protected override void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode)
		{
			//Split the relationship at middle
			ClassGeneralisationLinkViewModel clickedEdge = ClickedEdgePart.Edge as ClassGeneralisationLinkViewModel;
			// These casts assume that the base class supplies generalisation unique parts; a part
			// of any other kind would leave the variable null and fail on first use.
			ClassGeneralisationUniquePartViewModel tmpUniquePart1 = TmpUniquePartForNewRelationship as ClassGeneralisationUniquePartViewModel;
			ClassGeneralisationUniquePartViewModel tmpUniquePart2 = TmpUniquePartForOldRelationship as ClassGeneralisationUniquePartViewModel;

			//-----------------
			// First new semantic part
			//-----------------
			tmpUniquePart1.IsUniqueLabelVisible = true;
			// The first branch is the new relationship from the source to the clicked target, and
			// it inherits the stereotype of the edge that was clicked.
			tmpUniquePart1.UniqueNodeId = targetNode.EntityId;
			tmpUniquePart1.Generalisation = new ClassGeneralisationLinkSemanticViewModel
			{
				Name = "",
				AccessType = AccessRight.ACCESS_PUBLIC,
				SubClassId = targetNode.SemanticElementId,
				SuperClassId = SourceNode.SemanticElementId,
				StereoTypeId = clickedEdge.Generalisation.StereoTypeId
			};

			tmpUniquePart1.Generalisation.InitNew(targetNode.SemanticElementId);

			//-----------------
			// Second new semantic part
			//-----------------
			tmpUniquePart2.Generalisation = new ClassGeneralisationLinkSemanticViewModel
			{
				Name = clickedEdge.Generalisation.Name,
				AccessType = clickedEdge.Generalisation.AccessType,
				SubClassId = clickedEdge.Generalisation.SubClassId,
				SuperClassId = clickedEdge.Generalisation.SuperClassId,
				StereoTypeId = clickedEdge.Generalisation.StereoTypeId
			};

			// Init, not InitNew, is used here, so the second branch keeps the entity id and owner
			// id of the existing relationship instead of creating a new one.
			tmpUniquePart2.Generalisation.Init(clickedEdge.Generalisation.EntityId, clickedEdge.Generalisation.OwnerEntityId);

			// The target label of the old edge carries over to its branch only when it was
			// visible, and only then are its anchor and coordinates copied.
			tmpUniquePart2.IsUniqueLabelVisible = clickedEdge.IsTargetLabelVisible;
			if (tmpUniquePart2.IsUniqueLabelVisible)
			{
				tmpUniquePart2.UniqueLabelAnchor = clickedEdge.TargetLabelAnchor;
				tmpUniquePart2.UniqueLabelX = clickedEdge.TargetLabelX;
				tmpUniquePart2.UniqueLabelY = clickedEdge.TargetLabelY;
			}

			// After the split, the clicked edge no longer holds a relationship of its own; both
			// relationships now live in the unique parts.
			clickedEdge.Generalisation = null;
			clickedEdge.CurrentEdgeJoinKind = EdgeJoinKind.Shared;
			tmpUniquePart2.UniqueNodeId = clickedEdge.TargetNodeId;
			tmpUniquePart2.UpdateLabelInfo(LabelType.Target, clickedEdge, LabelType.Edge);

			//-----------------
			// Prepare the edge
			//-----------------
			clickedEdge.CurrentEdgeJoinKind = EdgeJoinKind.Shared;
			// The source node becomes the common end of the shared trunk, so the per-edge source
			// and target ids are cleared and the branch ends are carried by the unique parts.
			clickedEdge.CommonNodeId = SourceNode.EntityId;
			clickedEdge.SourceNodeId = null;
			clickedEdge.TargetNodeId = null;

			//----------------------
			// diagram route (label positioning)
			//----------------------
			ParentDiagram.RoutingStrategy.ForceLabelConstraints(tmpUniquePart1, LabelType.Target, true);
			ParentDiagram.RoutingStrategy.ForceLabelConstraints(TmpSharedPart, LabelType.Edge, false);

			// QueryOperation does a refresh by Id
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ClassGeneralisationLinkViewModel));
				ViewModelService.UpdateViewModelAndQueryResult(ClickedEdgePart, ClickedEdgePart);
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		///<inheritdoc />
		protected override void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode)
		{
			ClassGeneralisationLinkViewModel clickedEdge = ClickedEdgePart.Edge as ClassGeneralisationLinkViewModel;
			ClassGeneralisationUniquePartViewModel tmpUniquePart = TmpUniquePartForNewRelationship as ClassGeneralisationUniquePartViewModel;
			tmpUniquePart.IsUniqueLabelVisible = true;
			tmpUniquePart.UniqueNodeId = targetNode.EntityId;
			tmpUniquePart.Generalisation = new ClassGeneralisationLinkSemanticViewModel
			{
				SuperClassId = SourceNode.SemanticElementId,
				SubClassId = targetNode.SemanticElementId,
				StereoTypeId = ((ClassGeneralisationUniquePartViewModel)clickedEdge.FirstEndPart).Generalisation.StereoTypeId, // We must have one.
				Name = "",
			};
			tmpUniquePart.Generalisation.InitNew(targetNode.SemanticElementId);

			//-----------------
			// Determine how to process the service call
			//-----------------
			PrepareServiceCall(tmpUniquePart, clickedEdge, out var updateTargets, out var operation, out var originalPart);

			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ClassGeneralisationLinkViewModel));
				if (Scenario == ScenarioKind.CreateSimpleEdge)
				{
					// In the CreateSimpleEdge scenario the new unique part is inserted into the
					// UniqueClassGenParts collection of the clicked part.
					ViewModelService.InsertViewModelAndQueryResult<ClassGeneralisationUniquePartViewModel>(ClickedEdgePart, tmpUniquePart, "UniqueClassGenParts");
				}
				else
				{
					// In every other scenario the chosen operation runs on the edge model service
					// with the original part, so the affected parts are updated together.
					ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService", operation, ClickedEdgePart, updateTargets, new[] { originalPart });
				}
			}
			finally
			{
				ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <inheritdoc />
		protected override MultiEdgeSharedPartViewModel CreateTopmostSharedPart(GraphEdgeViewModel edge)
		{
			// The shared part is marked temporary, initialised with the edge's id and the edge
			// itself, and set as the edge's topmost shared part before it is returned.
			ClassGeneralisationSharedPartViewModel tmpSharedPart = new ClassGeneralisationSharedPartViewModel()
			{
				IsTemporary = true
			};
			tmpSharedPart.InitNew(edge.EntityId, edge);
			edge.TopmostSharedPart = tmpSharedPart;
			return tmpSharedPart;
		}

		/// <inheritdoc />
		protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNode)
		{
			// Only read access is needed on the superclass, while the target, whose id is passed
			// to InitNew, needs the default add-edge access.
			return AccessKind.Read;
		}

		/// <inheritdoc />
		protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
		{
			return DefaultAddEdgeAccessKind;
		}

		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement()
		{
			// The right to create is checked against the generalisation entity type or any of its
			// sub-stereotypes.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation");
		}
	}
}
