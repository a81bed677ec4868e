/*
 * Creates a persona node for a given persona element on either a use case diagram or a
 * requirements diagram, placing it to the right of the context node. On a use case diagram the
 * node comes from the diagram's own persona collection. Elsewhere it is built and added through
 * the base class. In both cases it then gets a query-only persona reference.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class PersonaNodeContextBuilder : DiagramNodeContextBuilder<PersonaNodePersonaViewModel>
    {
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            return Direction.Right;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            PersonaNodeViewModel newNode;
            // A use case diagram creates the node itself through CreateItemInPersonaNodes. Any
            // other diagram type takes the generic InitNew and AddNodeToDiagram path.
            if(diagram is UseCaseDiagramWindowModel)
            {
                newNode = ((UseCaseDiagramWindowModel)diagram).CreateItemInPersonaNodes(true);
            }
            else
            {
                newNode = new PersonaNodeViewModel();
                newNode.InitNew(diagram.EntityId);
                AddNodeToDiagram(diagram, newNode);
            }

            // The persona reference is attached after the node has been added to the diagram, the
            // same order the other builders use.
            newNode.Persona = new PersonaNodePersonaViewModel();
            newNode.Persona.Init(semanticElementId, null);
            newNode.Persona.IsQueryOnly = true;

            return newNode;
        }
    }
}
