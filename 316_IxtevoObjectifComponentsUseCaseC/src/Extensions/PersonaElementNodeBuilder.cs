using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Defines a node container to be added into the target diagram.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class PersonaElementNodeBuilder : DiagramElementNodeBuilder<PersonaNodeViewModel>
    {
        /// <summary>
        /// Returns true, if the target diagram supports given model element view model type.
        /// </summary>
        /// <param name="targetDiagramViewModel">The target diagram where the element is to be added.</param>
        /// <param name="elementViewModel">The element view model type to be added.</param>
        /// <returns>True or false.</returns>
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
        {
            var result = false;
            // Only persona view models can be added, whichever requirements diagram is the target.
            if (elementViewModel is PersonaViewModel)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Builds the actual graph node for the target diagram.
        /// </summary>
        /// <param name="targetDiagramViewModel">The target diagram where the element is to be added.</param>
        /// <param name="elementViewModel">The view model of the element to be added.</param>
        /// <param name="nodePositionX">X coordinate for the placement of the node.</param>
        /// <param name="nodePositionY">Y coordinate for the placement of the node.</param>
        /// <returns>The node to be added.</returns>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel,
            double nodePositionX, double nodePositionY)
        {
            if (elementViewModel is PersonaViewModel)
            {
                GraphNodeViewModel node = BuildPersonaNode(targetDiagramViewModel, elementViewModel);
                // The node takes the exact drop coordinates, unlike context-built nodes, which are
                // left for automatic placement.
                node.X = nodePositionX;
                node.Y = nodePositionY;
                SetNodeBaseProperties(node);
                return node;
            }
            return null;
        }

        /// <summary>
        /// Builds a PersonaNodeViewModel node.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model to contain the node.</param>
        /// <param name="dragViewModel">The drag view model.</param>
        /// <returns>The node view model that was built.</returns>
        private PersonaNodeViewModel BuildPersonaNode(DiagramViewModel diagramViewModel,
            ViewModel dragViewModel)
        {
            var graphNodeViewModel = new PersonaNodeViewModel();
            graphNodeViewModel.InitNew(diagramViewModel.EntityId);
            // The node is attached to the diagram before its persona reference is set.
            AddNodeToDiagram(diagramViewModel, graphNodeViewModel);
            graphNodeViewModel.Persona = new PersonaNodePersonaViewModel();
            // Here IsQueryOnly is set before Init, which is the reverse of the other builders.
            graphNodeViewModel.Persona.IsQueryOnly = true;
            graphNodeViewModel.Persona.Init(dragViewModel.EntityId);
            return graphNodeViewModel;
        }

        /// <summary>
        /// Gets the semantic element's visible entity type names.
        ///
        /// TypeName of the Persona.
        /// </summary>
        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get
            {
                // Matched as a string against the entity type, so it must stay in step with the
                // persona wrapper's full name.
                yield return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";
            }
        }

        /// <summary>
        /// Gets the semantic element's visible stereotype names.
        ///
        /// Persona.
        /// </summary>
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get
            {
                yield return "Persona";
            }
        }
    }
}
