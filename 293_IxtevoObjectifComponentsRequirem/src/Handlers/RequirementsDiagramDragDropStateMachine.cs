namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Zustandsmaschine zur Behandlung von Drag and Drop Events.
	/// </summary>
	public class RequirementsDiagramDragDropStateMachine : DiagramDragDropStateMachine<RequirementsDiagramWindowModel>
	{
		#region Methods (7) 

		/// <summary>
		/// Es wird für die gegebenen VMs überprüft, ob sie innerhalb des spezifischen Diagramm droppable sind.
		/// </summary>
		/// <param name="dragViewModels">Die VMs, welche per Drag-Drop bewegt werden.</param>
		/// <param name="targetViewModel">Das VM des Diagramms bzw. einer Lane, in welcher eine DragDrop-Operation stattfindet.</param>
		/// <param name="semanticModifierKeys">Die zuvor gedrückten Modifier Keys.</param>
		/// <returns>True, falls die VMs im spezifischen Diagramm expandiert werden können, andernfalls false.</returns>
		public override bool AreDroppable(IEnumerable<ViewModel> dragViewModels, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
		{
			// A null target is rejected up front, since both casts below would yield null and the
			// method would otherwise return false silently instead of signalling a caller error.
			if (targetViewModel == null)
			{
				throw new ArgumentNullException("targetViewModel");
			}

			// A drop onto a lane is checked against the lane's parent diagram, so lanes and the
			// diagram itself follow the same droppability rules.
			RequirementsDiagramLaneViewModel temp = targetViewModel as RequirementsDiagramLaneViewModel;
			RequirementsDiagramWindowModel targetDiagram = targetViewModel as RequirementsDiagramWindowModel;
			if (temp != null)
			{
				targetDiagram = temp.ParentDiagram as RequirementsDiagramWindowModel;
			}

			// The base check only runs when the target resolves to a requirements diagram; any
			// other target type yields false.
			return targetDiagram != null && base.AreDroppable(dragViewModels, targetDiagram, semanticModifierKeys);
		}
		/// <summary>
		/// Bestimmt ob ein ViewModel in der aktuellen Diagrammkonfiguration an der gegebenen Position gedroppt werden kann.
		/// </summary>
		/// <param name="dragViewModel">Das gedroppte ViewModel.</param>
		/// <param name="targetViewModel">Das ViewModel an der aktuellen Drop-Position.</param>
		/// <param name="semanticModifierKeys">Zustandsmengen des DropModifier.</param>
		/// <returns>True, falls die gedroppten Elemente in das Diagramm aufgenommen werden können, andernfalls false.</returns>
		public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
		{
			bool isDroppable = false;

			// Only requirement entities may be dropped here, matched by the full entity type id
			// string; renaming the wrapper type would silently make every drop fail.
			if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				// Even a requirement is rejected unless the base class reports the same context
				// for the dragged and target view models.
				isDroppable = base.IsSameContext(dragViewModel, targetViewModel);
			}

			return isDroppable;
		}
		/// <summary>
		/// Versucht einen neuen Block in das gegebene Diagram aufzunehmen.
		/// </summary>
		/// <param name="diagramViewModel">Das Diagram in welches der neue Block eingefügt werden soll.</param>
		/// <param name="dragViewModel">Das ViewModel des in das Modell aufzunehmenden Elements.</param>
		/// <param name="dropDeltaX">Die X-Distanz der Drop-Stelle vom Einfügepunktes aus gesehen.</param>
		/// <param name="dropDeltaY">Die Y-Distanz der Drop-Stelle vom Einfügepunktes aus gesehen.</param>
		/// <param name="newNode">Der neu angelegte Knoten.</param>
		/// <returns>True, falls der Knoten angelegt wurde, false falls dies nicht möglich war.</returns>
		protected override bool TryBuildNode(RequirementsDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
		{
			// This must stay in step with IsDroppable: the same entity type id decides which drops
			// produce a node.
			if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				newNode = this.BuildRequirementNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
				// Base properties are applied only after the requirement view model is attached,
				// so they act on a fully built node.
				this.SetNodeBaseProperties(newNode);

				return true;
			}

			// Any other entity type produces no node, and the out parameter is set to null before
			// returning false.
			newNode = null;

			return false;
		}

		/// <summary>
		/// Baut die neue Anforderung.
		/// </summary>
		/// <param name="diagramViewModel">Das Diagramm, in die die Anforderung platziert wird.</param>
		/// <param name="dragViewModelEntityId">Die Entität-Id des dragged view models.</param>
		/// <param name="dragViewModelOwnerEntityId">Entität-Id des Besitzers vom dragged view model.</param>
		/// <returns>Die neue Anforderung.</returns>
		private GraphNodeViewModel BuildRequirementNode(RequirementsDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
		{
			// The new requirement node refers to the dragged entity and its owner and is marked
			// query-only, so the drop shows the existing requirement instead of creating a new
			// one.
			RequirementNodeViewModel newRequirement = diagramViewModel.CreateItemInRequirementNodes(true);
			newRequirement.Requirement = new RequirementNodeRequirementViewModel();
			newRequirement.Requirement.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
			newRequirement.Requirement.IsQueryOnly = true;

			return newRequirement;
		}

		/// <summary>
		/// Versucht eine neue Kante in das gegebene Diagram aufzunehmen.
		/// </summary>
		/// <param name="diagramViewModel">Das Diagram in welches die neue Kante eingefügt werden soll.</param>
		/// <param name="dragViewModel">Das ViewModel des in das Modell aufzunehmenden Elements.</param>
		/// <param name="dropDeltaX">Die X-Distanz der Drop-Stelle vom Einfügepunktes aus gesehen.</param>
		/// <param name="dropDeltaY">Die Y-Distanz der Drop-Stelle vom Einfügepunktes aus gesehen.</param>
		/// <param name="dragNodeIdToDropNodeIntermediateIdMapping">Die Zuordnung von Drag NodeId Zu Drop NodeId.</param>
		/// <param name="newEdge">Die neue Kante.</param>
		/// <returns>True, falls die Kante angelegt wurde, false falls dies nicht möglich war.</returns>
		protected override bool TryBuildEdge(RequirementsDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping, out GraphEdgeViewModel newEdge)
		{
			// Each of the three link kinds follows the same pattern, so a new link kind needs its
			// own branch and its own Build method.
			if (dragViewModel is RequirementDerivedLinkViewModel)
			{
				GraphEdgeViewModel draggedEdge = (GraphEdgeViewModel)dragViewModel;

				// An edge is copied only when both of its end nodes were dropped as well;
				// otherwise it would point at nodes missing from the target diagram.
				if (!dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.SourceNodeId.Id)
				    || !dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.TargetNodeId.Id))
				{
					newEdge = null;
					return false;
				}

				newEdge = this.BuildDerivedLink(diagramViewModel, draggedEdge, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);
				// Base properties are copied after the semantic part is set, with the drop deltas,
				// so the copied edge is shifted by the same offset as its nodes.
				this.CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, draggedEdge, newEdge);

				return true;
			}

			if (dragViewModel is RequirementContainsLinkViewModel)
			{
				GraphEdgeViewModel draggedEdge = (GraphEdgeViewModel)dragViewModel;

				if (!dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.SourceNodeId.Id)
				    || !dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.TargetNodeId.Id))
				{
					newEdge = null;
					return false;
				}

				newEdge = this.BuildContainsLink(diagramViewModel, draggedEdge, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);
				this.CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, draggedEdge, newEdge);

				return true;
			}

			if (dragViewModel is RequirementRefinesLinkViewModel)
			{
				GraphEdgeViewModel draggedEdge = (GraphEdgeViewModel)dragViewModel;

				if (!dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.SourceNodeId.Id)
				    || !dragNodeIdToDropNodeIntermediateIdMapping.ContainsKey(draggedEdge.TargetNodeId.Id))
				{
					newEdge = null;
					return false;
				}

				newEdge = this.BuildRefinesLink(diagramViewModel, draggedEdge, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);
				this.CopyEdgeBaseProperties(dropDeltaX, dropDeltaY, draggedEdge, newEdge);

				return true;
			}

			// Any dragged view model that is not one of the three link types produces no edge.
			newEdge = null;

			return false;
		}

		/// <summary>
		/// Baut die RefinesLink.
		/// </summary>
		/// <param name="requirementsDiagram">Das Requirements Diagram.</param>
		/// <param name="draggedEdge">Die Drag Edge.</param>
		/// <param name="dropDeltaX">Die Drop Delta X-Wert.</param>
		/// <param name="dropDeltaY">Die Drop Delta Y-Wert.</param>
		/// <param name="dragNodeIdToDropNodeIntermediateIdMapping">Die Drag NodeID mit der Drop Node Id Zuordnung.</param>
		/// <returns>Die Refines Link.</returns>
		private RequirementRefinesLinkViewModel BuildRefinesLink(RequirementsDiagramWindowModel requirementsDiagram, GraphEdgeViewModel draggedEdge, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
		{
			RequirementRefinesLinkViewModel newEdge = requirementsDiagram.CreateItemInRequirementRefinesLinks(true);

			// The end points are the intermediary ids of the newly dropped nodes, not the original
			// node ids; TryBuildEdge has already checked that both keys exist, so these lookups
			// cannot throw.
			newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.SourceNodeId.Id];
			newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.TargetNodeId.Id];

			newEdge.RefinesReqRship = new RequirementRefinesLinkSingleSemanticViewModel();
			// The new edge only refers to the existing refines relationship by entity id and is
			// marked query-only, so no second relationship is created.
			newEdge.RefinesReqRship.Init(((RequirementRefinesLinkViewModel)draggedEdge).RefinesReqRship.EntityId, null);
			newEdge.RefinesReqRship.IsQueryOnly = true;

			return newEdge;
		}

		/// <summary>
		/// Erstellt den Contains Link.
		/// </summary>
		/// <param name="requirementsDiagram">Das Requirements Diagram.</param>
		/// <param name="draggedEdge">Die wegzuziehende Kante.</param>
		/// <param name="dropDeltaX">Die Delta-Drop X-Wert.</param>
		/// <param name="dropDeltaY">Der Delta-Drop Y-Wert.</param>
		/// <param name="dragNodeIdToDropNodeIntermediateIdMapping">Die Zuordnung der Drag NodeId zu Drop-NodeId.</param>
		/// <returns>Die RequirementsContainedViewModel.</returns>
		private RequirementContainsLinkViewModel BuildContainsLink(RequirementsDiagramWindowModel requirementsDiagram, GraphEdgeViewModel draggedEdge, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
		{
			RequirementContainsLinkViewModel newEdge = requirementsDiagram.CreateItemInRequirementContainsLinks(true);

			newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.SourceNodeId.Id];
			newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.TargetNodeId.Id];

			newEdge.ContainsReqRship = new RequirementContainsLinkSingleSemanticViewModel();
			// The existing contains relationship is reused by entity id and marked query-only, as
			// for the other link kinds.
			newEdge.ContainsReqRship.Init(((RequirementContainsLinkViewModel)draggedEdge).ContainsReqRship.EntityId, null);
			newEdge.ContainsReqRship.IsQueryOnly = true;

			return newEdge;
		}

		/// <summary>
		/// Baut die derived link.
		/// </summary>
		/// <param name="requirementsDiagram">Das Requirements Diagram.</param>
		/// <param name="draggedEdge">Die wegzuziehende Kante.</param>
		/// <param name="dropDeltaX">Der Delta Drop-X-Wert.</param>
		/// <param name="dropDeltaY">Der Delta Drop-Y-Wert.</param>
		/// <param name="dragNodeIdToDropNodeIntermediateIdMapping">Die Zuordnung von drag NodeId auf Drop NodeId,</param>
		/// <returns>Die RequirementDerivedLinkViewModel.</returns>
		private RequirementDerivedLinkViewModel BuildDerivedLink(RequirementsDiagramWindowModel requirementsDiagram, GraphEdgeViewModel draggedEdge, double dropDeltaX, double dropDeltaY, Dictionary<string, string> dragNodeIdToDropNodeIntermediateIdMapping)
		{
			RequirementDerivedLinkViewModel newEdge = requirementsDiagram.CreateItemInRequirementDerivedLinks(true);

			newEdge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.SourceNodeId.Id];
			newEdge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[draggedEdge.TargetNodeId.Id];

			newEdge.DerivedReqRship = new DerivedReqRshipViewModel();
			// The existing derived relationship is reused by entity id and marked query-only, as
			// for the other link kinds.
			newEdge.DerivedReqRship.Init(((RequirementDerivedLinkViewModel)draggedEdge).DerivedReqRship.EntityId, null);
			newEdge.DerivedReqRship.IsQueryOnly = true;

			return newEdge;
		}

		#endregion Methods 

		#region Properties (2) 

		/// <summary>
		/// Gibt die Id des Diagram Services zurück.
		/// </summary>
		protected override string DiagramServiceId
		{
			// The server-side service is addressed by this exact id string, so it must match the
			// service's registered name.
			get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
		}

		/// <summary>
		/// Gibt die Id der Operation an, mit der die Intermediary-Nodes und Intermediary-Landes in den Server geschrieben werden können.
		/// </summary>
		protected override string InsertOperationId
		{
			// The operation name must match the service operation that writes the intermediary
			// nodes and edges.
			get { return "InsertIntermediaryNodesAndEdges"; }
		}

		#endregion Properties 
	}
}
