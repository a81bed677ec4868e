/*
 * Places a requirement block diagram node on block, internal block, requirements, activity, class,
 * goal, package, system context and use case diagrams, adding it to the collection named in each
 * attribute. No dialog is used. The temporary node records the diagram's owner as its creation
 * element, and the node itself is inserted on save.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqBlockDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ChildReqBlockDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementBlockDiagramNodeStateMachine : AddNodeStateMachine<RequirementBlockDiagramNodeViewModel>
    {
        protected override RequirementBlockDiagramNodeViewModel CreateTmpNode()
        {
            RequirementBlockDiagramNodeViewModel tmpNodeViewModel = CreateNode();
            // Records the diagram's owner entity as the element the new node is created for. The
            // node is then raised in the z-order so it draws above existing nodes.
            tmpNodeViewModel.CreationSemanticElementId = Diagram.OwnerEntityId;
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            List<ViewModel> updatedViewModels = new List<ViewModel>();
            // Unlike the port handlers, this inserts the temporary node itself, and the single
            // view model returned by the insert is the whole result.
            ViewModel diagram = ViewModelService.InsertViewModelAndQueryResult<RequirementBlockDiagramNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
            updatedViewModels.Add(diagram);

            return updatedViewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Rounding is banker's rounding by default, so 3.5 becomes 4 and 2.5 becomes 2. The
            // node is placed collapsed.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }
    }
}
