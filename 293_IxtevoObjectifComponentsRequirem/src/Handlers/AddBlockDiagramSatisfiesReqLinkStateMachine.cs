namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;

	/// <summary>
	/// Zustandsmaschine, die einen AddBlockDiagramSatisfiesReqLink erzeugt.
	/// </summary>
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
	public class AddBlockDiagramSatisfiesReqLinkStateMachine : AddEdgeStateMachine<BlockDiagramSatisfiesReqLinkViewModel>
	{
		#region Properties (1) 

		/// <summary>
		/// Gibt die Art der Kantenverbindung an.
		/// </summary>
		protected override EdgeJoinConstraintKind EdgeJoinConstraint
		{
			// Links may only be drawn from the block to the requirement, never in the opposite
			// direction.
			get { return EdgeJoinConstraintKind.OnlyLeftToRight; }
		}

		#endregion Properties 

		#region Methods (4) 

		/// <summary>
		/// Erzeugt eine neue Kante mit den Source und Target Nodes.
		/// </summary>
		/// <param name="targetNode">Der Ziel Knoten.</param>
		protected override void CreateEdge(GraphNodeViewModel targetNode)
		{
			BlockDiagramSatisfiesReqLinkSemanticViewModel semantic = new BlockDiagramSatisfiesReqLinkSemanticViewModel();
			// The semantic element is initialised with the source block's id, and the block and
			// requirement ids become its two ends.
			semantic.InitNew(this.SourceNode.SemanticElementId);
			semantic.ElementId = this.SourceNode.SemanticElementId;
			semantic.RequirementId = targetNode.SemanticElementId;
			semantic.Name = string.Empty;
			this.TmpEdgeViewModel.SatisfiesReqRship = semantic;

			// Only the edge label is shown for this link; the source and target labels stay
			// hidden.
			this.TmpEdgeViewModel.IsSourceLabelVisible = false;
			this.TmpEdgeViewModel.IsTargetLabelVisible = false;
			this.TmpEdgeViewModel.IsEdgeLabelVisible = true;

			// The labels are initialised after the visibility flags are set, so the routing
			// strategy sees the final flags.
			this.ParentDiagram.RoutingStrategy.InitAllLabels(this.TmpEdgeViewModel);

			try
			{
				// The busy cursor and Save share a try block so the finally part always clears the
				// temporary edge and resets the cursor, even when Save throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(BlockDiagramSatisfiesReqLinkViewModel));
				this.Save();
			}
			finally
			{
				this.ClearTempViewModels();
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		/// <summary>
		/// Ermittelt, ob der Knoten als Source-Knoten in Frage kommt.
		/// </summary>
		/// <param name="sourceNode">Der Quellknoten.</param>
		/// <returns>True falls der Quellknoten ein BlockNodeViewModel ist.</returns>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			string sourceType = sourceNode.GetType().FullName;

			bool canHaveAsSourceNode = false;

			// The exact runtime type name is compared, so subclasses of the block node are not
			// accepted as sources.
			if (sourceType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
			{
				canHaveAsSourceNode = true;
			}

			return canHaveAsSourceNode;
		}

		/// <summary>
		/// Ermittelt, ob der Knoten als Target-Knoten in Frage kommt.
		/// </summary>
		/// <param name="sourceNode">Der Quellknoten.</param>
		/// <param name="targetNode">Der Zielknoten.</param>
		/// <returns>True falls der Zielknoten ein RequirementNodeViewModel ist und noch keine solche Kante existiert.</returns>
		protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			string targetType = targetNode.GetType().FullName;
			string sourceType = sourceNode.GetType().FullName;

			bool canHaveAsTargetNode = false;

			canHaveAsTargetNode = targetType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel";

			if (!canHaveAsTargetNode)
			{
				return false;
			}

			// A block cannot be linked to itself.
			if (sourceNode.IsSameNode(targetNode, true))
			{
				return false;
			}

			// A second satisfies link between the same pair is refused, whether it exists directly
			// as an edge or only as a semantic relationship.
			if (this.ContextEdges.ExistsSimpleEdgeBetweenNodes<BlockDiagramSatisfiesReqLinkViewModel>(sourceNode, targetNode))
			{
				return false;
			}

			if (this.ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<BlockDiagramSatisfiesReqLinkViewModel>(sourceNode, targetNode, this.DiagramNodes, this.PotentialTargetNodeCache))
			{
				return false;
			}

			return canHaveAsTargetNode;
		}
		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement()
		{
			// This checks the right to create the satisfies relationship type or a sub-stereotype
			// of it, not a right to edit the diagram.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship", null);
		}
		#endregion Methods 
	}
}
