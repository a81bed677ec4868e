/*
 * Builds and finds edges for the persona-scenario-specializes-use-case relationship on a
 * UseCaseDiagramWindowModel. The direction name decides which end the context node takes: with
 * "Clients" it is the target and the other node is the source, and with "Servers" it is the
 * source. FindContextNodes offers persona scenario nodes as sources and use case nodes as targets,
 * filtered by the context entity id. It leaves out any pair already joined by a link for the same
 * relationship. Any other direction name throws ContextBuilderException.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    public class PersonaScenSpecializeUseCaseLinkContextBuilder :
                DiagramEdgeContextBuilder<PersonaScenSpecializeUseCaseLinkSemanticViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
                DiagramViewModel diagram, 
                GraphNodeViewModel contextNode, 
                GraphNodeViewModel otherNode, 
                string directionName, 
                EntityId semanticElementId)
        {
            // For example, with "Clients", otherNode becomes the link's source and contextNode its
            // target. With "Servers" the two are swapped.
            switch (directionName)
            {
                case "Clients":
                    return BuildPersonaScenarioSpecializeLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildPersonaScenarioSpecializeLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private GraphEdgeViewModel BuildPersonaScenarioSpecializeLink(
                DiagramViewModel diagram,
                GraphNodeViewModel sourceNode,
                GraphNodeViewModel targetNode,
                EntityId semanticElementId)
        {
            // The explicit cast throws InvalidCastException if the diagram is any other
            // DiagramViewModel type.
            UseCaseDiagramWindowModel windowModel = (UseCaseDiagramWindowModel)diagram;
            PersonaScenSpecializeUseCaseLinkViewModel link = windowModel.CreateItemInPersonaScenSpecializeUseCaseLinks(true);
            link.PersonaScenSpecializeUseCaseRshp = new PersonaScenSpecializeUseCaseLinkSemanticViewModel();
            // The semantic relationship is identified by semanticElementId and made query-only, so
            // the link refers to the relationship without editing it.
            link.PersonaScenSpecializeUseCaseRshp.Init(semanticElementId);
            link.PersonaScenSpecializeUseCaseRshp.IsQueryOnly = true;
            // Each end is bound by EntityId when the node has one, otherwise by IntermediaryId.
            // Only one of the two ids is set per end.
            if (sourceNode.EntityId != null)
            {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null)
            {
                link.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            // The edge label and both end labels are shown.
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            return link;
        }
        
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(
                DiagramViewModel diagram, 
                string directionName, 
                EntityId relationshipId, 
                EntityId contextElementEntityId, 
                GraphNodeViewModel contextNode)
        {
            // Matching uses EqualsIgnoreVersion, so a node whose entity differs from
            // contextElementEntityId only in version still qualifies.
            switch (directionName)
            {
                case "Clients":
                    // Under "Clients" the context node is the target, so each persona scenario
                    // node is tested as a source against it.
                    return GetPersonaScenarioNodes(diagram).
                        Where(p => p.PersonaScenario.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                && !PersonaScenSpecializeUseCaseLinkExists(diagram, relationshipId, p, contextNode)).
                        OfType<GraphNodeViewModel>();
                case "Servers":
                    // Under "Servers" the context node is the source, and each use case node is
                    // tested as a target.
                    return GetUseCaseNodes(diagram).
                        Where(p => p.UseCase.EntityId.EqualsIgnoreVersion(contextElementEntityId)
                                && !PersonaScenSpecializeUseCaseLinkExists(diagram, relationshipId, contextNode, p)).
                        OfType<GraphNodeViewModel>();
            }
            
            // This is reached only when the direction matched neither case.
            throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
        
        private IEnumerable<PersonaScenarioNodeViewModel> GetPersonaScenarioNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<PersonaScenarioNodeViewModel>();
        }
        
        private IEnumerable<UseCaseDiagramUseCaseNodeViewModel> GetUseCaseNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<UseCaseDiagramUseCaseNodeViewModel>();
        }
        
        /// <summary>
        /// A link counts as existing only when its relationship id, SourceNodeId and TargetNodeId
        /// all match the arguments, ignoring version. For example, a link of relationship R at
        /// version 2 from S to T matches a query for R at version 1 with S and T. A link whose ends
        /// are set only by intermediary ids has null node ids, so it never matches.
        /// </summary>
        private bool PersonaScenSpecializeUseCaseLinkExists(
                DiagramViewModel diagram,
                EntityId relationshipEntityId,
                GraphNodeViewModel sourceNode,
                GraphNodeViewModel targetNode)
        {
            return GetPersonaScenSpecializeUseCaseLinks(diagram).Any(link =>
                    link.PersonaScenSpecializeUseCaseRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
        
        private IEnumerable<PersonaScenSpecializeUseCaseLinkViewModel> GetPersonaScenSpecializeUseCaseLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<PersonaScenSpecializeUseCaseLinkViewModel>();
        }
    }
}
