/*
 * Lets a user place a RequirementUseCaseDiagramNodeViewModel on a diagram by overriding three
 * hooks of the generic add-node state machine. CreateTmpNode builds the temporary node and
 * attaches a new simple use case diagram view bound to the diagram's owner entity.
 * SetTmpNodePosition moves that node to the rounded pointer position and keeps it collapsed. Save
 * inserts the node through ViewModelService and returns the queried result.
 */
using global::Ixtevo.RiaFramework.RiaDiagram.Handler;
using global::Ixtevo.RiaFramework.RiaViewModel;
using global::Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    /// <summary>
    /// Each of these nine attributes pairs a diagram window model type name with a property name;
    /// the use case diagram window uses ChildReqUseCaseDiagramNodes and the other eight use
    /// AdditionalNodes.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "ChildReqUseCaseDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementUseCaseDiagramNodeStateMachine : AddNodeStateMachine<RequirementUseCaseDiagramNodeViewModel>
    {
        protected override RequirementUseCaseDiagramNodeViewModel CreateTmpNode()
        {
            var node = base.CreateNode();

            node.UseCaseDiagramSimpleView = new UseCaseDiagramSimpleViewModel();
   // The simple view is initialized with the entity that owns the diagram and with the node it is
   // attached to.
   node.UseCaseDiagramSimpleView.InitNew(Diagram.OwnerEntityId, node);

            Diagram.BringToFront(node);

            return node;
        }

        protected override List<ViewModel> Save()
        {
            var list = new List<ViewModel>();

            // The inserted node is queried back and returned as the only element of the list.
            var node = ViewModelService.InsertViewModelAndQueryResult<RequirementUseCaseDiagramNodeViewModel>(Diagram, Dialog, OwnerPropertyName);

            list.Add(node);

            return list;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round rounds midpoints to even by default, so 12.5 becomes 12, 13.5 becomes 14
            // and 12.6 becomes 13.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);

            TmpNode.IsExpanded = false;
        }
    }
}
