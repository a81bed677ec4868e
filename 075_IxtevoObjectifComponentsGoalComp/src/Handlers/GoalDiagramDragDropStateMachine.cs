/*
 * Decides what may be dropped onto a goal diagram and builds the matching node. Only Goal and
 * Stakeholder entities qualify, and only when IsSameContext also holds. TryBuildNode repeats the
 * same type checks and creates a goal or stakeholder node through the diagram window model. It
 * binds a semantic view model to the dragged entity with no owner, marks it query only, and
 * collapses the node. The diagram service id and insert operation name are supplied to the base
 * class.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	using Ixtevo.RiaFramework.RiaViewModel.Handler;

	public class GoalDiagramDragDropStateMachine : DiagramDragDropStateMachine<GoalDiagramWindowModel>
    {
        public override bool IsDroppable(ViewModel dragViewModel,
                                         ViewModel targetViewModel,
                                         SemanticModifierKeys semanticModifierKeys)
        {
            var result = false;
            // Because of the && short-circuit, IsSameContext is called only for the two accepted
            // types. A Stakeholder passes here but still needs IsSameContext to be true, while any
            // other entity type returns false at once.
            switch (dragViewModel.EntityId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder":
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result && IsSameContext(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// These type strings must match those in IsDroppable. Any other type sets newNode to null
        /// and returns false.
        /// </summary>
        protected override bool TryBuildNode(GoalDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
            {
                newNode = this.BuildGoalNode(diagramViewModel, dragViewModel.EntityId);
                this.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
            {
                newNode = this.BuildStakeholderNode(diagramViewModel, dragViewModel.EntityId);
                this.SetNodeBaseProperties(newNode);
                return true;
            }
            newNode = null;
            return false;
        }

        private GraphNodeViewModel BuildGoalNode(GoalDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            var goalNode = diagramViewModel.CreateItemInGoalNodes(true);

            goalNode.Goal = new GoalNodeSemanticViewModel();
            // The semantic view model uses Init with the dropped entity's id and a null owner, not
            // InitNew as in the add-node state machine. It is marked query only.
            goalNode.Goal.Init(dragViewModelEntityId, ownerEntityId: null);
            goalNode.Goal.IsQueryOnly = true;
            goalNode.IsExpanded = false;

            return goalNode;
        }

        private GraphNodeViewModel BuildStakeholderNode(GoalDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            var goalNode = diagramViewModel.CreateItemInStakeholderNodes(true);

            goalNode.Stakeholder = new StakeholderNodeSemanticViewModel();
            goalNode.Stakeholder.Init(dragViewModelEntityId, ownerEntityId: null);
            goalNode.IsExpanded = false;
            goalNode.Stakeholder.IsQueryOnly = true;

            return goalNode;
        }

        /// <summary>
        /// Service id and operation name are plain strings consumed by the base drag-drop state
        /// machine; a typo here is not caught by the compiler.
        /// </summary>
        protected override string DiagramServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";
            }
        }

        protected override string InsertOperationId
        {
            get
            {
                return "InsertIntermediaryNodesAndEdges";
            }
        }
    }
}
