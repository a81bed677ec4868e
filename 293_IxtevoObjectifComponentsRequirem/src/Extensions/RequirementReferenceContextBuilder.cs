/*
 * Adds requirement nodes to a diagram when context expansion brings in a referenced requirement,
 * for the requirements diagram and the five other diagram window models named in the attributes.
 * GetNodePlacementDirection gives the side a new node goes on, and BuildNodeForContextEntityId
 * creates the node that points at the requirement.
 */
using System;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "RequirementNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementReferenceContextBuilder : DiagramNodeContextBuilder<RequirementReferenceViewModel>
    {
        /// <summary>
        /// Uses the same direction names as the depends-link builder: "Servers" goes to the right,
        /// "Clients" to the left, and any other name throws ContextBuilderException.
        /// </summary>
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            switch (directionName)
            {
                case "Servers":
                    return Direction.Right;
                case "Clients":
                    return Direction.Left;
                default:
                    throw new ContextBuilderException("Unknown direction name '" + directionName + "'.");
            }
        }
        
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            RequirementNodeViewModel requirementNode;
            // On a requirements diagram the node comes from its CreateItemInRequirementNodes
            // factory; on any other diagram it is constructed, initialised with the diagram's
            // entity id and added with AddNodeToDiagram.
            if (diagram is RequirementsDiagramWindowModel)
            {
                requirementNode = ((RequirementsDiagramWindowModel) diagram).CreateItemInRequirementNodes(true);
            }
            else
            {
                requirementNode = new RequirementNodeViewModel();
                requirementNode.InitNew(diagram.EntityId);
                AddNodeToDiagram(diagram, requirementNode);
            }

            // The node refers to the requirement through a query-only reference built from the
            // given semantic element id.
            requirementNode.Requirement = new RequirementNodeRequirementViewModel();
            requirementNode.Requirement.Init(semanticElementId);
            requirementNode.Requirement.IsQueryOnly = true;
            // Both coordinates are NaN rather than zero, so the node is built without a position;
            // only its side comes from GetNodePlacementDirection.
            requirementNode.X = Double.NaN;
            requirementNode.Y = Double.NaN;
            return requirementNode;
        }
    }
}
