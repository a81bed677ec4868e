/*
 * Lets a user place a goal diagram node on each diagram kind named in the attributes. On the goal
 * and system context diagrams the node is stored under ChildGoalDiagramNodes, and on the others
 * under AdditionalNodes. The overrides plug into the base add-node state machine. CreateTmpNode
 * builds a placeholder node, SetTmpNodePosition moves that same temporary node to a mouse
 * position, and Save inserts it. All three work on the Diagram, TmpNode and OwnerPropertyName
 * supplied by the base class, so settings made on the placeholder carry into the insert.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
   /// <summary>
    /// Defines a state machine for adding a GoalDiagramNodeViewModel to a diagram.
    /// </summary>
    [AddNodeHandlerDiagramContext(GoalDiagramWindowModel.ThisFullName, "ChildGoalDiagramNodes")]
    [AddNodeHandlerDiagramContext(SystemContextDiagramWindowModel.ThisFullName, "ChildGoalDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddGoalDiagramNodeStateMachine : AddNodeStateMachine<GoalDiagramNodeViewModel>
    {
        /// <summary>
        /// Both the temporary semantic element and the creation element are tied to the diagram's
        /// owner entity. The node is brought to the front so it is drawn above existing nodes while
        /// it is being placed.
        /// </summary>
        protected override GoalDiagramNodeViewModel CreateTmpNode()
        {
            var result = this.CreateNode();
            result.InitTempSemanticElement(base.Diagram.OwnerEntityId);
            result.CreationSemanticElementId = base.Diagram.OwnerEntityId;
            base.Diagram.BringToFront(result);
            return result;
        }

        #region State machine methods

        /// <summary>
        /// Inserts the temporary node into the diagram under the collection property registered for
        /// this diagram kind. The changed list holds one entry: the view model the service returns.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            List<ViewModel> changedModels = new List<ViewModel>();

            ViewModel insertedViewModel = ViewModelService.InsertViewModelAndQueryResult<GoalDiagramNodeViewModel>(
                this.Diagram, this.TmpNode, this.OwnerPropertyName, 0);

            changedModels.Add(insertedViewModel);

            return changedModels;
        }

        /// <summary>
        /// Snaps the node to whole units. Math.Round rounds halves to even, so 120.5 becomes 120
        /// and 121.5 becomes 122, while 120.6 becomes 121. The node is kept collapsed while it is
        /// placed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        #endregion State machine methods
    }
}
