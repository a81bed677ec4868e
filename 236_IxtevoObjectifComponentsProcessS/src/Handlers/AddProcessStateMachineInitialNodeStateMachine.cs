/*
 * Adds an initial node to the process state machine diagram through the StateMachineInitialNodes
 * collection named in the attribute. A preview node is created with its own new semantic element
 * and moved with the mouse by SetTmpNodePosition. On Save it is inserted into the diagram, and the
 * queried result is returned as the only hit.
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

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", nameof(ProcessStateMachineDiagramWindowModel.StateMachineInitialNodes))]
    public class AddProcessStateMachineInitialNodeStateMachine : AddNodeStateMachine<ProcessStateMachineInitialNodeViewModel>
    {
        protected override ProcessStateMachineInitialNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.SemanticElement = new ProcessStateMachineInitialNodeSemanticViewModel();
            tmpNodeViewModel.SemanticElement.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            // Brought to the front so the preview stays visible above existing nodes.
            Diagram.BringToFront(tmpNodeViewModel);
            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var hits = new List<ViewModel>();

            // Undoes the collapse done while positioning, so the node is inserted expanded.
            TmpNode.IsExpanded = true;
            var result = ViewModelService.InsertViewModelAndQueryResult<ProcessStateMachineInitialNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
            hits.Add(result);
            return hits;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Mouse coordinates are rounded; for example, 75.3 becomes 75.
            TmpNode.X = System.Math.Round(mousePosition.X);
            TmpNode.Y = System.Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("InitialState");
        }
    }
}
