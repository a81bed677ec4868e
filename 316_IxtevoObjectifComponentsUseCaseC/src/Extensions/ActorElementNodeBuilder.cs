/*
 * Lets an actor be dropped onto the diagram context named in the attribute, under
 * "AdditionalNodes". Only ActorViewModel elements are accepted, and each one becomes a
 * UseCaseDiagramActorNodeViewModel placed at the drop position. The actor it wraps is read-only.
 * The builder advertises exactly one semantic entity type name and one stereotype.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
	public class ActorElementNodeBuilder : DiagramElementNodeBuilder<UseCaseDiagramActorNodeViewModel>
	{
		/// <summary>
		/// The result is true only for an ActorViewModel. Any other view model type, or null, gives
		/// false.
		/// </summary>
		public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
		{
			bool result = false;
			if (elementViewModel is ActorViewModel)
			{
				result = true;
			}
			return result;
		}

		public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
		{
			// The type is checked again here, so a caller that skips CanAddElementToDiagram gets
			// null instead of a node.
			if (elementViewModel is ActorViewModel)
			{
				GraphNodeViewModel result = BuildTestCaseNode(targetDiagramViewModel, elementViewModel);
				result.X = nodePositionX;
				result.Y = nodePositionY;
				// Base properties are applied after X and Y are set on the fully built node.
				SetNodeBaseProperties(result);
				return result;
			}
			return null;
		}
	
		private UseCaseDiagramActorNodeViewModel BuildTestCaseNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
		{
			// The node is initialized with the diagram's EntityId and added to the diagram before
			// its Actor is attached. The Actor is query-only and is initialized from the dragged
			// element's EntityId.
			UseCaseDiagramActorNodeViewModel node = new UseCaseDiagramActorNodeViewModel();
			node.InitNew(diagramViewModel.EntityId);
			AddNodeToDiagram(diagramViewModel, node);
			node.Actor = new ActorNodeActorViewModel();
			node.Actor.IsQueryOnly = true;
			node.Actor.Init(dragViewModel.EntityId);
			return node;
		}

		public override IEnumerable<string> VisibleSemanticEntityTypeNames
		{
			get { yield return "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor"; }
		}
		
		public override IEnumerable<string> SemanticStereotypeNames
		{
			get { yield return "Actor"; }
		}
	}
}
