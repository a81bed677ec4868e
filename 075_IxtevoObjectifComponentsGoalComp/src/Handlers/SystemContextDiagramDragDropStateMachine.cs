/*
 * Decides whether an entity dragged onto the system context diagram may be dropped, and builds the
 * matching node when it is. IsDroppable and TryBuildNode both recognize the same three entity type
 * id strings, so the two lists must be changed together. Each builder creates an item in the
 * window model's collection for its kind. It then initializes a fresh semantic view model with the
 * dragged entity's id, marks it query-only and collapses the node. TryBuildNode then applies
 * SetNodeBaseProperties to every node it builds. The two string properties give the inherited
 * DiagramDragDropStateMachine the identifiers of the diagram service and of its insert operation.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    public class SystemContextDiagramDragDropStateMachine : DiagramDragDropStateMachine<SystemContextDiagramWindowModel>
    {
        /// <summary>
        /// Two conditions must both hold: the entity type is one of the three accepted ids, and
        /// IsSameContext is true for the dragged and target view models.
        /// </summary>
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            var result = false;

            // Works on the entity's type id string, not on the view model's CLR type.
            var type = dragViewModel.EntityId.EntityTypeId;
            if (type == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem" ||
                type == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement" ||
                type == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")
            {
                result = true;
            }


            // The && short-circuits, so IsSameContext is not evaluated when the type is not
            // accepted.
            return result && IsSameContext(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// Dispatches on the entity type id. For any id outside the three handled ones, it sets
        /// newNode to null and returns false.
        /// </summary>
        protected override bool TryBuildNode(SystemContextDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            // This string must stay identical to the one in IsDroppable, or a droppable entity
            // would fail to build.
            if(dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"){ 
                newNode = BuildSystemEngineeringContextNode(diagramViewModel, dragViewModel.EntityId);
                // Base properties are applied after the builder returns, so SetNodeBaseProperties
                // sees an already initialized semantic view model.
                SetNodeBaseProperties(newNode);
                return true;
            }
            if(dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"){ 
                newNode = BuildSystemContextElementNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }
            if(dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"){ 
                newNode = BuildSystemContextRuleNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }
            // The out parameter must be assigned on every path, so it is set to null here before
            // returning false.
            newNode = null;
            return false;
        }

        /// <summary>
        /// Creates the node in the PlannedSystemNodes collection and attaches a
        /// PlannedSystemNodeSemanticViewModel bound to the dragged entity's id.
        /// </summary>
        private GraphNodeViewModel BuildSystemEngineeringContextNode(SystemContextDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            var newNewNode = diagramViewModel.CreateItemInPlannedSystemNodes(true);
            newNewNode.PlannedSystem = new PlannedSystemNodeSemanticViewModel();
            newNewNode.PlannedSystem.Init(dragViewModelEntityId, null);
            // The semantic view model is marked query-only, and the node starts collapsed.
            newNewNode.PlannedSystem.IsQueryOnly = true;
            newNewNode.IsExpanded = false;
            return newNewNode;
        }

        /// <summary>
        /// Same steps for a context element: the node is created in SystemContextElementNodes and
        /// initialized with the dragged entity's id.
        /// </summary>
        private GraphNodeViewModel BuildSystemContextElementNode(SystemContextDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            var newNewNode = diagramViewModel.CreateItemInSystemContextElementNodes(true);
            newNewNode.SystemContextElement = new SystemContextElementNodeSemanticViewModel();
            newNewNode.SystemContextElement.Init(dragViewModelEntityId, null);
            newNewNode.IsExpanded = false;
            newNewNode.SystemContextElement.IsQueryOnly = true;
            return newNewNode;
        }

        /// <summary>
        /// Same steps for a context rule: the node is created in SystemContextRuleNodes, collapsed,
        /// with a query-only semantic view model.
        /// </summary>
        private GraphNodeViewModel BuildSystemContextRuleNode(SystemContextDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            var newNewNode = diagramViewModel.CreateItemInSystemContextRuleNodes(true);
            newNewNode.SystemContextRule = new SystemContextRuleNodeSemanticViewModel();
            newNewNode.SystemContextRule.Init(dragViewModelEntityId, null);
            newNewNode.IsExpanded = false;
            newNewNode.SystemContextRule.IsQueryOnly = true;
            return newNewNode;
        }
        /// <summary>
        /// The diagram service is identified by its full type name string.
        /// </summary>
        protected override string DiagramServiceId { get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; } }
        /// <summary>
        /// Names the service operation, "InsertIntermediaryNodesAndEdges", passed to the base
        /// class.
        /// </summary>
        protected override string InsertOperationId { get { return "InsertIntermediaryNodesAndEdges";} }
    }
}
