/*
 * Decides whether items dragged onto a use case diagram may be dropped, and builds their copies on
 * that diagram. IsDroppable accepts use case, actor and persona scenario entities only when
 * IsSameContext agrees, and accepts two node view model kinds and six link view model kinds
 * unconditionally. TryBuildNode creates use case, actor or persona scenario nodes, either fresh
 * from an entity id or copied from a dragged node with the drop deltas. TryBuildEdge recreates the
 * six link kinds. Each built item gets a new query-only wrapper initialized from the dragged
 * entity id, and links find their endpoints through a dictionary from dragged node ids to
 * intermediary ids of the dropped nodes.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    public class UseCaseDiagramDragDropStateMachine : Ixtevo.RiaFramework.RiaDiagram.Handler.DiagramDragDropStateMachine<global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel>
    {
        public override bool IsDroppable(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel targetViewModel, global::Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticModifierKeys semanticModifierKeys)
        {
            // Starts false, so any item that matches neither the entity type switch nor a type
            // check below is refused.
            var isDroppable = false;
     // The three entity type ids are accepted only when IsSameContext holds for the dragged and
     // target view models; dragViewModel.EntityId is read before any type check.
     switch ( dragViewModel.EntityId.EntityTypeId )
     {
     case "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase":
     case "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor":
     case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario":
     isDroppable = IsSameContext( dragViewModel, targetViewModel );
     break;
     }
     // These type checks run after the switch and only ever set true, so a matching node or link
     // view model is accepted even when IsSameContext made the switch set false.
     if ( dragViewModel is UseCaseDiagramUseCaseNodeViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is UseCaseDiagramActorNodeViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is ActorGeneralizationLinkViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is RepresentsLinkViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is UseCaseCommunicatesLinkViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is UseCaseExtendsLinkViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is UseCaseGeneralizationLinkViewModel )
     {
     isDroppable = true;
     }
     if ( dragViewModel is UseCaseIncludesLinkViewModel )
     {
     isDroppable = true;
     }
          // There is no early exit, so every check runs even after a match and the last one to set
          // true decides.
          return isDroppable;
        }

        /// <summary>
        /// Branches are tried in a fixed order: use case by entity type, use case node by view
        /// model type, actor by entity type, actor node, then persona scenario by entity type.
        /// Because the entity type check comes first, any dragged item whose EntityTypeId is
        /// IUseCase takes the fresh-node path, with base properties set rather than copied, even if
        /// it is also a UseCaseDiagramUseCaseNodeViewModel.
        /// </summary>
        protected override bool TryBuildNode(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel newNode)
        {
    switch ( dragViewModel.EntityId.EntityTypeId )
    {
        case "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase":
    {
    // Builds a fresh use case node from the dragged entity id; SetNodeBaseProperties then fills
    // the base properties without any drop offset.
    newNode = this.BuildUseCaseNode( diagramViewModel, dragViewModel.EntityId);
    this.SetNodeBaseProperties( newNode);
    // Only use case nodes built from an entity are set expanded here; no other branch touches
    // IsExpanded.
    newNode.IsExpanded = true;
    return true;
    }
        }
     if ( dragViewModel is UseCaseDiagramUseCaseNodeViewModel )
     {
     // The cast follows the matching is check, so it cannot fail.
     var nodeViewModel = (UseCaseDiagramUseCaseNodeViewModel)dragViewModel;
     newNode = this.BuildUseCaseNode( diagramViewModel, dragViewModel.EntityId);
     // Copies base properties from the dragged node and passes the drop deltas so the copy can be
     // offset from the original; the entity branches call SetNodeBaseProperties with no deltas.
     this.CopyNodeBaseProperties( nodeViewModel, dropDeltaX, dropDeltaY, newNode);
     return true;
     }
    switch ( dragViewModel.EntityId.EntityTypeId )
    {
        case "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor":
    {
    newNode = this.BuildActorNode( diagramViewModel, dragViewModel.EntityId);
    this.SetNodeBaseProperties( newNode);
    return true;
    }
    }
     if ( dragViewModel is UseCaseDiagramActorNodeViewModel )
     {
     var nodeViewModel = (UseCaseDiagramActorNodeViewModel)dragViewModel;
     newNode = this.BuildActorNode( diagramViewModel, dragViewModel.EntityId);
     this.CopyNodeBaseProperties( nodeViewModel, dropDeltaX, dropDeltaY, newNode);
     return true;
     }
    switch ( dragViewModel.EntityId.EntityTypeId )
    {
        // Persona scenarios are built only from their entity type id; no view model branch exists
        // for them, so any other item reaches the false return.
        case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario":
    {
    newNode = this.BuildPersonaScenarioNode( diagramViewModel, dragViewModel.EntityId);
    this.SetNodeBaseProperties( newNode);
    return true;
    }
    }
     // The out parameter must be assigned on every path, so failure reports a null node together
     // with false.
     newNode = null;
            return false;
        }

        /// <summary>
        /// The three node builders share one pattern: the diagram creates the item in its matching
        /// node collection, passing true, and a new wrapper view model is attached. The wrapper is
        /// initialized with the dragged entity id and a default EntityId as the second argument,
        /// then marked query-only. Only the collection and the wrapper type differ.
        /// </summary>
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildPersonaScenarioNode(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewData.EntityId dragViewModelEntityId)
        {
            var node = diagramViewModel.CreateItemInPersonaScenarioNodes( true);
        node.PersonaScenario = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioNodePersonaScenarioViewModel();
        node.PersonaScenario.Init( dragViewModelEntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      node.PersonaScenario.IsQueryOnly = true;
            return node;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildActorNode(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewData.EntityId dragViewModelEntityId)
        {
            var node = diagramViewModel.CreateItemInActorNodes( true);
        node.Actor = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ActorNodeActorViewModel();
        node.Actor.Init( dragViewModelEntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      node.Actor.IsQueryOnly = true;
            return node;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildUseCaseNode(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewData.EntityId dragViewModelEntityId)
        {
            var node = diagramViewModel.CreateItemInUseCaseNodes( true);
        node.UseCase = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseNodeUseCaseViewModel();
        node.UseCase.Init( dragViewModelEntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      node.UseCase.IsQueryOnly = true;
            return node;
        }

        /// <summary>
        /// Link types are tested in a fixed order and the first match wins; each branch builds the
        /// link, then copies its base properties with the drop deltas. A dragged item of none of
        /// the six types yields false and a null edge.
        /// </summary>
        protected override bool TryBuildEdge(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping, out global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel newEdge)
        {
    if ( dragViewModel is ActorGeneralizationLinkViewModel )
    {
     var edgeViewModel = (ActorGeneralizationLinkViewModel)dragViewModel;
    newEdge = this.BuildActorGeneralizationLink( diagramViewModel, edgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
    // The same drop deltas that node copies receive are passed here, so a copied link is offset
    // like its endpoints.
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    if ( dragViewModel is RepresentsLinkViewModel )
    {
     var edgeViewModel = (RepresentsLinkViewModel)dragViewModel;
    newEdge = this.BuildRepresentsLink( diagramViewModel, edgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    if ( dragViewModel is UseCaseCommunicatesLinkViewModel )
    {
     var edgeViewModel = (UseCaseCommunicatesLinkViewModel)dragViewModel;
    newEdge = this.BuildUseCaseCommunicatesLink( diagramViewModel, edgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    if ( dragViewModel is UseCaseExtendsLinkViewModel )
    {
     var edgeViewModel = (UseCaseExtendsLinkViewModel)dragViewModel;
    newEdge = this.BuildUseCaseExtendsLink( diagramViewModel, edgeViewModel, dropDeltaX, dropDeltaY, dragNodeIdToDropNodeIntermediateIdMapping);
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    if ( dragViewModel is UseCaseGeneralizationLinkViewModel )
    {
     var edgeViewModel = (UseCaseGeneralizationLinkViewModel)dragViewModel;
    newEdge = this.BuildUseCaseGeneralizationLink( diagramViewModel, edgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    if ( dragViewModel is UseCaseIncludesLinkViewModel )
    {
     var edgeViewModel = (UseCaseIncludesLinkViewModel)dragViewModel;
    newEdge = this.BuildUseCaseIncludesLink( diagramViewModel, edgeViewModel, dragNodeIdToDropNodeIntermediateIdMapping);
    this.CopyEdgeBaseProperties( dropDeltaX, dropDeltaY, edgeViewModel, newEdge);
    return true;
    }
    newEdge = null;
            return false;
        }

        /// <summary>
        /// Each link builder follows the node builder pattern, but initializes its wrapper from the
        /// dragged link's relationship entity id and then resolves both endpoints through the
        /// mapping.
        /// </summary>
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildActorGeneralizationLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ActorGeneralizationLinkViewModel dragEdgeViewModel, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInActorGeneralizationLinks( true);
        edge.ActorGeneralization = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ActorGeneralizationLinkSingleSemanticViewModel();
        // Reuses the entity id of the dragged link's relationship, so the new wrapper refers to
        // the same relationship entity.
        edge.ActorGeneralization.Init( dragEdgeViewModel.ActorGeneralization.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.ActorGeneralization.IsQueryOnly = true;
        // The dictionary indexer throws KeyNotFoundException when an endpoint id is missing, so
        // both endpoint nodes must already have entries. For example, with n1 mapped to i7 and n2
        // to i9, a dragged link from n1 to n2 becomes a link from i7 to i9.
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildRepresentsLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.RepresentsLinkViewModel dragEdgeViewModel, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInRepresentsLinks( true);
        edge.RepresentsRship = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.RepresentsLinkRepresentsRshipViewModel();
        edge.RepresentsRship.Init( dragEdgeViewModel.RepresentsRship.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.RepresentsRship.IsQueryOnly = true;
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildUseCaseExtendsLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsLinkViewModel dragEdgeViewModel, double dropDeltaX, double dropDeltaY, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInUseCaseExtendsLinks( true);
        edge.ExtendsRelationship = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseExtendsLinkSingleSemanticViewModel();
        edge.ExtendsRelationship.Init( dragEdgeViewModel.ExtendsRelationship.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.ExtendsRelationship.IsQueryOnly = true;
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildUseCaseGeneralizationLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseGeneralizationLinkViewModel dragEdgeViewModel, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInUseCaseGeneralizationLinks( true);
        edge.UseCaseGeneralization = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseGeneralizationLinkSingleSemanticViewModel();
        edge.UseCaseGeneralization.Init( dragEdgeViewModel.UseCaseGeneralization.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.UseCaseGeneralization.IsQueryOnly = true;
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildUseCaseIncludesLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseIncludesLinkViewModel dragEdgeViewModel, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInUseCaseIncludesLinks( true);
        edge.IncludesRelationship = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseIncludesLinkSingleSemanticViewModel();
        edge.IncludesRelationship.Init( dragEdgeViewModel.IncludesRelationship.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.IncludesRelationship.IsQueryOnly = true;
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }
        
        private global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel BuildUseCaseCommunicatesLink(global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel diagramViewModel, global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseCommunicatesLinkViewModel dragEdgeViewModel, System.Collections.Generic.Dictionary<string,string> dragNodeIdToDropNodeIntermediateIdMapping)
        {
            var edge = diagramViewModel.CreateItemInUseCaseCommunicatesLinks( true);
        edge.CommunicatesRelationship = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseCommunicatesLinkSingleSemanticViewModel();
        edge.CommunicatesRelationship.Init( dragEdgeViewModel.CommunicatesRelationship.EntityId, default(global::Ixtevo.RiaFramework.RiaViewData.EntityId));
      edge.CommunicatesRelationship.IsQueryOnly = true;
        edge.SourceNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.SourceNodeId.Id];
        edge.TargetNodeIntermediaryId = dragNodeIdToDropNodeIntermediateIdMapping[dragEdgeViewModel.TargetNodeId.Id];
            return edge;
        }

        /// <summary>
        /// Service identifier returned to the generic drag-drop base class, given as a fully
        /// qualified type-name string.
        /// </summary>
        protected override global::System.String DiagramServiceId { get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; } }

        /// <summary>
        /// Operation name returned to the base class; it is a fixed string and does not depend on
        /// what was dragged.
        /// </summary>
        protected override string InsertOperationId { get { return "InsertIntermediaryNodesAndEdges"; } }
    }
}
