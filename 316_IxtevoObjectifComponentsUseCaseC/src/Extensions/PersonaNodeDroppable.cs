/*
 * Turns a drag-and-drop onto a use case or requirements diagram into a new persona node. Two
 * sources are accepted: a persona entity, or an existing persona node from another diagram. Each
 * overload of BuildPersonaNode creates a node, adds it to the target diagram and attaches a
 * query-only persona reference. BuildNode then sets the base properties, either fresh or copied
 * from the dragged node with the drop offset applied.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "PersonaNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class PersonaNodeDroppable : DiagramNodeDroppable<PersonaNodeViewModel>
    {
        /// <summary>
        /// This is the entity type that IsEntity checks when deciding whether the dragged item is a
        /// persona entity.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona"; }
        }

        /// <summary>
        /// A dragged persona entity is tested first. A dragged persona node is only considered when
        /// that test fails.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
            {
                GraphNodeViewModel newNode = BuildPersonaNode(targetDiagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return newNode;
            }
            else if (dragViewModel is PersonaNodeViewModel)
            {
                // For a dragged node, the new node refers to the same persona element, and
                // CopyNodeBaseProperties uses dropDeltaX and dropDeltaY to place it relative to
                // the original.
                PersonaNodeViewModel typedViewModel = (PersonaNodeViewModel)dragViewModel;
                GraphNodeViewModel newNode = BuildPersonaNode(targetDiagramViewModel,
                                                              typedViewModel);
                CopyNodeBaseProperties(typedViewModel, dropDeltaX, dropDeltaY, newNode);
                return newNode;
            }

            // Any other dragged view model yields null, meaning no node is built.
            return null;
        }

        /// <summary>
        /// Builds from a bare entity id; the dragged item is the persona itself.
        /// </summary>
        private GraphNodeViewModel BuildPersonaNode(DiagramViewModel diagramViewModel, EntityId dragViewModelEntityId)
        {
            PersonaNodeViewModel newNode = new PersonaNodeViewModel();
            newNode.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, newNode);
            
            newNode.Persona = new PersonaNodePersonaViewModel();
            newNode.Persona.Init(dragViewModelEntityId, null);
            newNode.Persona.IsQueryOnly = true;

            return newNode;
        }

        /// <summary>
        /// Builds from a dragged persona node by reading the persona id out of its Persona
        /// reference. The dragged node itself is not reused.
        /// </summary>
        private GraphNodeViewModel BuildPersonaNode(DiagramViewModel diagramViewModel, PersonaNodeViewModel dragViewModel)
        {
            PersonaNodeViewModel newNode = new PersonaNodeViewModel();
            newNode.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, newNode);

            newNode.Persona = new PersonaNodePersonaViewModel();
            newNode.Persona.Init(dragViewModel.Persona.EntityId, null);
            newNode.Persona.IsQueryOnly = true;

            return newNode;
        }
    }
}
