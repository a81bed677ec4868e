/*
 * Creates a persona scenario node for a given semantic element id, placed in an undetermined
 * direction. On a UseCaseDiagramWindowModel the window model's own factory creates the node. On
 * any other diagram the node is created, initialized and added here. Either way the node gets a
 * query-only persona scenario bound to that id.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
	[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class PersonaScenarioNodeContextBuilder : 
				DiagramNodeContextBuilder<PersonaScenarioNodePersonaScenarioViewModel>
	{
		public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
		{
			// The result is the same for every diagram and direction name.
			return Direction.Undetermined;
		}
		
		public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
		{
			PersonaScenarioNodeViewModel personaScenarioNode;
			if (diagram is UseCaseDiagramWindowModel)
			{
				personaScenarioNode = ((UseCaseDiagramWindowModel)diagram).CreateItemInPersonaScenarioNodes(true);
			}
			else
			{
				// This fallback initializes the node with the diagram's EntityId and adds it
				// before its PersonaScenario is attached.
				personaScenarioNode = new PersonaScenarioNodeViewModel();
				personaScenarioNode.InitNew(diagram.EntityId);
				AddNodeToDiagram(diagram, personaScenarioNode);
			}
			personaScenarioNode.PersonaScenario = new PersonaScenarioNodePersonaScenarioViewModel();
			personaScenarioNode.PersonaScenario.Init(semanticElementId);
			personaScenarioNode.PersonaScenario.IsQueryOnly = true;
			return personaScenarioNode;
		}
	}
}
