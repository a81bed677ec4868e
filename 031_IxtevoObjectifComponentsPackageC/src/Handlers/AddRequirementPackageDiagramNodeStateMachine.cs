/*
 * Adds a requirement-package node to a diagram by mouse. A temporary node is created with an
 * embedded simple package-diagram view tied to the diagram's owner entity, and it follows the
 * pointer, rounded and collapsed. Save then inserts it into the diagram's owner collection and
 * returns the queried result as the single refreshed view model.
 */
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    /// <summary>
    /// Registers the handler for nine diagram window models. The package diagram stores the node in
    /// ChildReqPackageDiagramNodes, and every other listed diagram stores it in AdditionalNodes.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "ChildReqPackageDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementPackageDiagramNodeStateMachine : AddNodeStateMachine<RequirementPackageDiagramNodeViewModel>
    {
        protected override RequirementPackageDiagramNodeViewModel CreateTmpNode()
        {
            var node = base.CreateNode();
            // The simple view must exist before InitNew, which receives both the owner entity id
            // and the node the view belongs to.
            node.PackageDiagramSimpleView = new PackageDiagramSimpleViewModel();
            node.PackageDiagramSimpleView.InitNew(Diagram.OwnerEntityId, node);
            // Keeps the temporary node above the existing nodes while it is being placed.
            Diagram.BringToFront(node);
            return node;
        }

        protected override List<ViewModel> Save()
        {
            var viewModels = new List<ViewModel>();

            // Inserts TmpNode under OwnerPropertyName and gets back the queried view model, so the
            // result list always holds exactly this one entry.
            var queryViewModel = ViewModelService.InsertViewModelAndQueryResult<RequirementPackageDiagramNodeViewModel>(
                Diagram,
                TmpNode,
                OwnerPropertyName,
                0);

            viewModels.Add(queryViewModel);
            return viewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5 becomes
            // 14.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }
    }
}
