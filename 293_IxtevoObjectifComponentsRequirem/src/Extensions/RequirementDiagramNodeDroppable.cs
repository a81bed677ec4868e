/*
 * Turns a requirements diagram dropped onto one of the listed diagram window models into a
 * RequirementDiagramNodeViewModel. The drop is tied to the requirements diagram entity type
 * through ValidDiagramEntityTypeFullName rather than through a view-model type check. BuildNode
 * creates the node, adds it to the diagram and links it to the dropped element. It does not set X
 * or Y itself.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "ChildRequirementDiagramNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
        "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementDiagramNodeDroppable : DiagramNodeDroppable<RequirementDiagramNodeViewModel>
    {
        /// <summary>
        /// Full entity type name of the diagrams this droppable is tied to, exposed to the
        /// DiagramNodeDroppable base class.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"; }
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel,
                                                     ViewModel dragViewModel,
                                                     double dropDeltaX,
                                                     double dropDeltaY)
        {
            var node = new RequirementDiagramNodeViewModel();
            // This InitNew overload receives the target diagram view model as well as its id. The
            // node is added to the diagram before its temporary semantic element is created from
            // the dragged view model's EntityId.
            node.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);

            AddNodeToDiagram(targetDiagramViewModel, node);
            node.InitTempSemanticElement(dragViewModel.EntityId);
            node.CreationSemanticElementId = dragViewModel.EntityId;

            SetNodeBaseProperties(node);
            return node;
        }
    }
}
