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
	/// Zustandsmaschine, die einen AddUseCaseDiagramSatisfiesReqLink erzeugt.
	/// </summary>
	[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
	public class AddUseCaseDiagramSatisfiesReqLinkStateMachine : AddEdgeStateMachine<UseCaseDiagramSatisfiesReqLinkViewModel>
	{
		#region Properties (1) 

		/// <summary>
		/// Gibt die Art der Kantenverbindung an.
		/// </summary>
		protected override EdgeJoinConstraintKind EdgeJoinConstraint
		{
			// Links may only be drawn from the use case to the requirement, never in the opposite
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
			UseCaseDiagramSatisfiesReqLinkSemanticViewModel semantic = new UseCaseDiagramSatisfiesReqLinkSemanticViewModel();
			// The semantic element is initialised with the source use case's id, and the use case
			// and requirement ids become its two ends.
			semantic.InitNew(this.SourceNode.SemanticElementId);
			semantic.ElementId = this.SourceNode.SemanticElementId;
			semantic.RequirementId = targetNode.SemanticElementId;
			semantic.Name = string.Empty;
			this.TmpEdgeViewModel.SemanticElement = semantic;

			// All three labels are shown, and they are initialised only after the visibility flags
			// are set.
			this.TmpEdgeViewModel.IsSourceLabelVisible = true;
			this.TmpEdgeViewModel.IsTargetLabelVisible = true;
			this.TmpEdgeViewModel.IsEdgeLabelVisible = true;

			this.ParentDiagram.RoutingStrategy.InitAllLabels(this.TmpEdgeViewModel);

			try
			{
				// The try/finally makes sure the temporary edge is cleared and the cursor reset
				// even if Save throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UseCaseDiagramSatisfiesReqLinkViewModel));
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
		/// <returns>True falls der Quellknoten ein UseCaseDiagramUseCaseNodeViewModel ist.</returns>
		protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
		{
			string sourceType = sourceNode.GetType().FullName;

			bool canHaveAsSourceNode = false;

			// The exact runtime type name is compared, so only this use case node type qualifies
			// as a source.
			if (sourceType == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel")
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

			// Unlike the block variants, there is no same-node check and no direct-edge duplicate
			// check; only an existing semantic relationship to the target prevents the link.
			if (this.ContextEdges.ContainsEdgeWithSemanticRelationshipToTargetNode<UseCaseDiagramSatisfiesReqLinkViewModel>(sourceNode, targetNode, this.DiagramNodes, this.PotentialTargetNodeCache))
			{
				return false;
			}

			return canHaveAsTargetNode;
		}
		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement()
		{
			// This checks the same satisfies relationship create right as the block variants.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship", null);
		}
		#endregion Methods 
	}
}
