/*
 * Places a new requirement node on a diagram by mouse. The attributes register this behaviour for
 * several diagram window types, each with the property that owns the added nodes. A temporary node
 * follows the mouse with rounded coordinates. Save then inserts it into the diagram under
 * OwnerPropertyName and returns the single stored node.
 */
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "ChildRequirementDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementDiagramNodeStateMachine : AddNodeStateMachine<RequirementDiagramNodeViewModel>
    { 
        protected override RequirementDiagramNodeViewModel CreateTmpNode()
        {
            // The node is built with CreateNode and then set up as a temporary element.
            var tmpNode = base.CreateNode();
            // The temporary semantic element and the creation owner both use the diagram's owner
            // entity, so a new requirement belongs to the element that owns the diagram.
            tmpNode.InitTempSemanticElement(Diagram.OwnerEntityId);
            tmpNode.CreationSemanticElementId = Diagram.OwnerEntityId;
            // The node is brought to the front so the preview is drawn above the existing nodes.
            Diagram.BringToFront(tmpNode);
            return tmpNode;
        }

        protected override List<ViewModel> Save()
        {

            var result = new List<ViewModel>();
            // The temporary node is inserted at index 0 of OwnerPropertyName, and the stored view
            // model is queried back.
            var saveResult = ViewModelService.InsertViewModelAndQueryResult<RequirementDiagramNodeViewModel>(Diagram, TmpNode, OwnerPropertyName, 0);
            result.Add(saveResult);

            return result;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round rounds to the nearest even value at midpoints. For example, 12.6 becomes
            // 13, 12.5 becomes 12, and 13.5 becomes 14.
            TmpNode.X = Math.Round(mousePosition.X); 
            TmpNode.Y = Math.Round(mousePosition.Y);
            // The node is placed collapsed.
            TmpNode.IsExpanded = false;
        }
    }
}
