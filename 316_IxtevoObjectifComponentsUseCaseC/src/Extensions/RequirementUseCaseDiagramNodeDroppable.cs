/*
 * Builds a node showing a use case diagram when one is dropped onto a diagram. The nine attributes
 * name the diagram window models and collections that accept such nodes: the use case diagram
 * window uses ChildReqUseCaseDiagramNodes and the rest use AdditionalNodes. BuildNode creates the
 * node, adds it to the target diagram, and then gives it a temporary semantic element whose id
 * comes from what was dragged. Two sources are handled: a use case diagram entity, matched by
 * ValidDiagramEntityTypeFullName, and an existing node of this kind, whose base properties are
 * copied using the drop offsets.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", @"ChildReqUseCaseDiagramNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", @"AdditionalNodes")]
    [global::Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", @"AdditionalNodes")]
    public class RequirementUseCaseDiagramNodeDroppable : global::Ixtevo.RiaFramework.RiaDiagram.DiagramNodeDroppable<RequirementUseCaseDiagramNodeViewModel>
    {
        // Full type name that IsEntity compares against in BuildNode to recognise a dragged use
        // case diagram entity.
        protected override string ValidDiagramEntityTypeFullName { get => "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"; }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            var dropNodeViewModel = new RequirementUseCaseDiagramNodeViewModel();
            // The node is initialised with the target diagram and added to it before the type of
            // the dragged view model is checked. A drag that matches neither branch below
            // therefore returns a node with no semantic element.
            dropNodeViewModel.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
            this.AddNodeToDiagram(targetDiagramViewModel, dropNodeViewModel);

            if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
            {
                // Create new DiagramNode without EntityId but with
                // SemanticElementId which enables Diagram to call
                // the appropriate service to create wanted Entity.

                dropNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
                dropNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
                // A dragged entity has no source node to copy from, so the base properties are set
                // rather than copied.
                this.SetNodeBaseProperties(dropNodeViewModel);
            }
            else if (dragViewModel is RequirementUseCaseDiagramNodeViewModel) //new nested use case view is being drop
            {
                // Create new DiagramNode without EntityId but with
                // SemanticElementId which enables Diagram to call
                // the appropriate service to create wanted Entity.
                var nestedDisplayUcDiagramNodeViewModel = (RequirementUseCaseDiagramNodeViewModel)dragViewModel;
                // The id comes from the dragged node's UseCaseDiagram and not from the node
                // itself, so the new node refers to the same diagram entity as its source.
                dropNodeViewModel.InitTempSemanticElement(nestedDisplayUcDiagramNodeViewModel.UseCaseDiagram.EntityId);
                dropNodeViewModel.CreationSemanticElementId = nestedDisplayUcDiagramNodeViewModel.UseCaseDiagram.EntityId;
                // The source node and the drop offsets dropDeltaX and dropDeltaY are passed
                // together to CopyNodeBaseProperties.
                this.CopyNodeBaseProperties(nestedDisplayUcDiagramNodeViewModel, dropDeltaX, dropDeltaY, dropNodeViewModel);
            }

            return dropNodeViewModel;
        }

    }
}
