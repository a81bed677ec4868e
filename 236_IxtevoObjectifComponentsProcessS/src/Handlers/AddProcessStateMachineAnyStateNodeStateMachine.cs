/*
 * Adds an any-state node to the process state machine diagram, registered by the attribute for the
 * diagram's ProcessStateMachineAnyStateNodes collection. CreateTmpNode builds a preview node with
 * a fresh semantic element. SetTmpNodePosition moves it with the mouse, and Save inserts the node.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Handlers
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Handler;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System.Collections.Generic;

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", nameof(ProcessStateMachineDiagramWindowModel.ProcessStateMachineAnyStateNodes))]
    public class AddProcessStateMachineAnyStateNodeStateMachine : AddNodeStateMachine<ProcessStateMachineAnyStateNodeViewModel>
    {
        protected override ProcessStateMachineAnyStateNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.SemanticElement = new ProcessStateMachineAnyStateNodeSemanticViewModel();
            tmpNodeViewModel.SemanticElement.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            // The preview is brought to the front so other shapes do not hide it while it follows
            // the mouse.
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var hits = new List<ViewModel>();

            // Positioning collapses the node, so it is expanded again before insertion.
            TmpNode.IsExpanded = true;
            var result = ViewModelService.InsertViewModelAndQueryResult<ProcessStateMachineAnyStateNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
            hits.Add(result);
            return hits;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Coordinates snap to whole units; for example, 120.6 becomes 121.
            TmpNode.X = System.Math.Round(mousePosition.X);
            TmpNode.Y = System.Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }
    }
}
