/*
 * Builds and finds edges for the persona-to-persona-scenario relationship on a
 * UseCaseDiagramWindowModel. With "Clients" the context node is the target and the other node the
 * source, and with "Servers" the reverse. FindContextNodes offers persona nodes as sources and
 * persona scenario nodes as targets, and leaves out pairs already linked for the same
 * relationship. Unknown direction names throw ContextBuilderException.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class PersonaScenarioLinkContextBuilder :
                DiagramEdgeContextBuilder<PersonaScenarioLinkSemanticViewModel>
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
					return BuildPersonaScenarioLink(diagram, otherNode, contextNode, semanticElementId);
				case "Servers":
					return BuildPersonaScenarioLink(diagram, contextNode, otherNode, semanticElementId);
				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

        private GraphEdgeViewModel BuildPersonaScenarioLink(
                DiagramViewModel diagram, 
                GraphNodeViewModel sourceNode, 
                GraphNodeViewModel targetNode, 
                EntityId semanticElementId)
        {
            // The explicit cast requires a UseCaseDiagramWindowModel and throws
            // InvalidCastException for any other diagram type.
            UseCaseDiagramWindowModel windowModel = (UseCaseDiagramWindowModel)diagram;
            PersonaScenarioLinkViewModel link = windowModel.CreateItemInPersonaScenarioLinks(true);
            link.PersonaScenarioRshp = new PersonaScenarioLinkSemanticViewModel();
            // The relationship view model is bound to semanticElementId and marked query-only.
            link.PersonaScenarioRshp.Init(semanticElementId);
            link.PersonaScenarioRshp.IsQueryOnly = true;
            // Each end uses EntityId if the node has one, otherwise IntermediaryId. Only one id is
            // set per end.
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
            // All three labels, for the edge and for both ends, are made visible.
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
            switch (directionName)
            {
                case "Clients":
                    // Under "Clients" persona nodes are matched through their Persona entity id,
                    // ignoring version, and tested as sources toward the context node.
                    return GetPersonaNodes(diagram).
						Where(p => p.Persona.EntityId.EqualsIgnoreVersion(contextElementEntityId)
								&& !PersonaScenarioLinkExists(diagram, relationshipId, p, contextNode)).
						OfType<GraphNodeViewModel>();
                case "Servers":
					// Under "Servers" persona scenario nodes are matched on SemanticElementId
					// rather than through a child view model's id, and tested as targets from the
					// context node.
					return GetPersonaScenarioNodes(diagram).
						Where(p => p.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId)
								&& !PersonaScenarioLinkExists(diagram, relationshipId, contextNode, p)).
						OfType<GraphNodeViewModel>();
            }

			// This is reached only for a direction name other than "Clients" or "Servers".
			throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
        }
        
        private IEnumerable<PersonaNodeViewModel> GetPersonaNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<PersonaNodeViewModel>();
        }
        
        private IEnumerable<PersonaScenarioNodeViewModel> GetPersonaScenarioNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<PersonaScenarioNodeViewModel>();
        }
        
        /// <summary>
        /// The relationship id and both node EntityIds must match, ignoring version. Links bound
        /// only through intermediary ids have null node ids and never match.
        /// </summary>
        private bool PersonaScenarioLinkExists(
                DiagramViewModel diagram, 
                EntityId relationshipEntityId, 
                GraphNodeViewModel sourceNode, 
                GraphNodeViewModel targetNode)
        {
            return GetPersonaScenarioLinks(diagram).Any(link =>
                    link.PersonaScenarioRshp.EntityId.EqualsIgnoreVersion(relationshipEntityId)
                    && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                    && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
        
        private IEnumerable<PersonaScenarioLinkViewModel> GetPersonaScenarioLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<PersonaScenarioLinkViewModel>();
        }
    }
}
