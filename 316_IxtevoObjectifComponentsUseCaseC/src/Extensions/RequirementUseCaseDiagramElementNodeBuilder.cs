using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Defines a node container to be added into the target diagram.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "ChildReqUseCaseDiagramNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementUseCaseDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementUseCaseDiagramNodeViewModel>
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
            // Only use case diagram view models are accepted; the target diagram type itself is
            // not checked here.
            if (elementViewModel is UseCaseDiagramViewModel)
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
            // This repeats the check in CanAddElementToDiagram, so a call without that check
            // returns null for other element types.
            if (elementViewModel is UseCaseDiagramViewModel)
            {
                GraphNodeViewModel node = BuildRequirementUseCaseDiagramNode(targetDiagramViewModel, elementViewModel);
                node.X = nodePositionX;
                node.Y = nodePositionY;
                SetNodeBaseProperties(node);
                return node;
            }
            return null;
        }

        /// <summary>
        /// Builds a RequirementUseCaseDiagramNodeViewModel node.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model to contain the node.</param>
        /// <param name="dragViewModel">The drag view model.</param>
        /// <returns>The node view model that was built.</returns>
        private RequirementUseCaseDiagramNodeViewModel BuildRequirementUseCaseDiagramNode(DiagramViewModel diagramViewModel,
            ViewModel dragViewModel)
        {
            var graphNodeViewModel = new RequirementUseCaseDiagramNodeViewModel();
            graphNodeViewModel.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, graphNodeViewModel);
            // The node shows the dropped use case diagram as a temporary semantic element. The
            // same id is kept as the creation id, so the node records which diagram it was created
            // from.
            graphNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
            graphNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
            return graphNodeViewModel;
        }

        /// <summary>
        /// Gets the semantic element's visible entity type names.
        /// 
        /// TypeName of use case diagram.
        /// </summary>
        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get
            {
                // This full name is matched as a string against the entity type, so renaming the
                // wrapper class breaks visibility.
                yield return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram";
            }
        }

        /// <summary>
        /// Gets the semantic element's visible stereotype names.
        ///
        /// UsecaseDiagram.
        /// </summary>
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get
            {
                // Stereotype name checked alongside the entity type name.
                yield return "UseCaseDiagram";
            }
        }
    }
}
