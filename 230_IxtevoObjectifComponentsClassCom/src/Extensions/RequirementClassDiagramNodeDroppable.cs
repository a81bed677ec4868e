/*
 * Builds requirement class diagram nodes on drop, for the diagram window models and node
 * properties named in the AddNodeDiagramContext attributes. BuildNode creates the node, ties it to
 * the target diagram and adds it, then sets its semantic element from what was dragged. A dragged
 * class diagram entity gives its own id, while a dragged node of the same type gives the id of its
 * ClassDiagram and hands its base properties to the copy, shifted by the drop offsets.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    /// <summary>
    /// Droppable Implementation for creating class diagram nodes from class diagrams and from existing class diagram nodes.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ChildReqClassDiagramNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementClassDiagramNodeDroppable : DiagramNodeDroppable<RequirementClassDiagramNodeViewModel>
    {
        /// <summary>
        /// Entity type that counts as a class diagram when the dragged view model is checked with
        /// IsEntity.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName
        {
            get { return "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"; }
        }
        /// <summary>
        /// Returns the new node in every case; when the dragged model matches neither branch, it is
        /// still added to the diagram but gets no semantic element.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, Ixtevo.RiaFramework.RiaViewModel.ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            // create node
            RequirementClassDiagramNodeViewModel newNode = new RequirementClassDiagramNodeViewModel();
            // Initialises the node with the target diagram's entity id and the diagram view model
            // before it is added.
            newNode.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);

            // add node to diagram
            AddNodeToDiagram(targetDiagramViewModel, newNode);

            // A class diagram entity dropped straight in becomes the node's semantic element, and
            // base properties are set fresh.
            if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
            {
                // The dragged entity id serves both as the temporary semantic element and as
                // CreationSemanticElementId.
                newNode.InitTempSemanticElement(dragViewModel.EntityId);
                newNode.CreationSemanticElementId = dragViewModel.EntityId;

                SetNodeBaseProperties(newNode);
            }
            else if (dragViewModel is RequirementClassDiagramNodeViewModel)
            {
                RequirementClassDiagramNodeViewModel vm = (RequirementClassDiagramNodeViewModel)dragViewModel;
                // When an existing node is dropped, the new node points to the same class diagram
                // as the dragged one.
                newNode.InitTempSemanticElement(vm.ClassDiagram.EntityId);
                newNode.CreationSemanticElementId = vm.ClassDiagram.EntityId;
                // Copies the dragged node's base properties, shifted by dropDeltaX and dropDeltaY.
                CopyNodeBaseProperties(vm, dropDeltaX, dropDeltaY, newNode);
            }

            return newNode;
        }
    }
}
