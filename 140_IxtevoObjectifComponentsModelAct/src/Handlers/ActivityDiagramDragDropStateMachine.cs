/*
 * Handles drag and drop on activity diagrams by refusing every drop, while supplying the generic
 * base state machine with the diagram service identifier and the name of its insert operation.
 */
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	public class ActivityDiagramDragDropStateMachine : DiagramDragDropStateMachine<ActivityDiagramWindowModel>
	{
		public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
		{
    		return false;
		}
		
		protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

		protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";	    
	}
}
