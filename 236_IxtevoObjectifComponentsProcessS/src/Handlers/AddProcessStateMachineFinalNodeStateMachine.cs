/*
 * Adds a final node to the process state machine diagram, bound by the attribute to the
 * StateMachineFinalNodes collection. CreateTmpNode makes a preview that carries a new semantic
 * element. SetTmpNodePosition places it at the mouse, and Save inserts the node and returns it as
 * the hit list.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Handlers
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Handler;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System.Collections.Generic;

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", nameof(ProcessStateMachineDiagramWindowModel.StateMachineFinalNodes))]
    public class AddProcessStateMachineFinalNodeStateMachine : AddNodeStateMachine<ProcessStateMachineFinalNodeViewModel>
    {
        protected override ProcessStateMachineFinalNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.SemanticElement = new ProcessStateMachineFinalNodeSemanticViewModel();
            // The semantic element is initialised with the diagram's owner entity and linked back
            // to the preview node.
            tmpNodeViewModel.SemanticElement.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var hits = new List<ViewModel>();

            // Positioning collapses the node, so it is expanded before being inserted.
            TmpNode.IsExpanded = true;
            var result = ViewModelService.InsertViewModelAndQueryResult<ProcessStateMachineFinalNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
            hits.Add(result);
            return hits;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Rounded to whole units; Math.Round rounds halves to even, so 40.5 gives 40.
            TmpNode.X = System.Math.Round(mousePosition.X);
            TmpNode.Y = System.Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("FinalState");
        }
    }
}
