/*
 * Lets a requirement reference be dropped onto any of the six diagram window models named in the
 * attributes, turning it into a requirement node on that diagram. IsDroppable checks access first,
 * and BuildNode then creates the node, adds it to the diagram and applies the base node
 * properties.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "RequirementNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementReferenceDroppable : DiagramNodeDroppable<RequirementNodeViewModel>
    {
        protected override string ValidDiagramEntityTypeFullName { get; }          

        /// <summary>
        /// A drop needs write access on the diagram, read access on the dragged reference, and a
        /// non-null RequirementId that is itself readable; a drag view model that is not a
        /// RequirementReferenceViewModel is refused.
        /// </summary>
        public override bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
        {
            if (!targetDiagramViewModel.HasWriteAccessKind)
            {
                return false;
            }

            var requirementReference = dragViewModel as RequirementReferenceViewModel;
            return requirementReference != null
                && requirementReference.HasReadAccessKind
                && (requirementReference.RequirementId != null
                && requirementReference.RequirementId.HasReadAccessKind());
        }

        /// <summary>
        /// Returns null for any drag view model that is not a requirement reference; otherwise
        /// SetNodeBaseProperties runs on the node after it is already on the diagram.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            if (dragViewModel is RequirementReferenceViewModel)
            {
                var node = BuildRequirementNode(targetDiagramViewModel, (RequirementReferenceViewModel) dragViewModel);
                SetNodeBaseProperties(node);
                return node;
            }

            return null;
        }

        /// <summary>
        /// Unlike the context builder, this constructs the node directly and adds it with
        /// AddNodeToDiagram even on a requirements diagram. The requirement part points at the
        /// dragged RequirementId and is flagged query-only.
        /// </summary>
        private RequirementNodeViewModel BuildRequirementNode(DiagramViewModel diagramViewModel, RequirementReferenceViewModel dragViewModel)
        {
            var node = new RequirementNodeViewModel();
            node.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, node);
            node.Requirement = new RequirementNodeRequirementViewModel();
            node.Requirement.IsQueryOnly = true;
            node.Requirement.Init(dragViewModel.RequirementId);
            return node;
        }
    }
}
