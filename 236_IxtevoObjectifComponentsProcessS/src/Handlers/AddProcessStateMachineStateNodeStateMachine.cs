/*
 * Adds a state node to the process state machine diagram, registered for the
 * StateMachineStateNodes collection. Unlike the other node handlers, it opens a dialog placed over
 * the preview node. Edits to the state name, icon and stereotype in that dialog are copied live
 * onto the preview. Save inserts the dialog model rather than the preview node.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Handlers
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Handler;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System.Collections.Generic;

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", nameof(ProcessStateMachineDiagramWindowModel.StateMachineStateNodes))]
    public class AddProcessStateMachineStateNodeStateMachine : AddNodeStateMachine<ProcessStateMachineStateNodeViewModel>
    {
        protected override ProcessStateMachineStateNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.SemanticElement = new ProcessStateMachineStateNodeSemanticViewModel();
            tmpNodeViewModel.SemanticElement.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            Diagram.BringToFront(tmpNodeViewModel);

            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var hits = new List<ViewModel>();

            // The dialog, cast by the Dialog property, is what gets inserted, so the state is
            // saved from the values entered there.
            var result = ViewModelService.InsertViewModelAndQueryResult<ProcessStateMachineStateNodeViewModel>(Diagram, Dialog, OwnerPropertyName);
            hits.Add(result);
            return hits;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = System.Math.Round(mousePosition.X);
            TmpNode.Y = System.Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Null when the base dialog is not a ProcessStateNodeDialogModel, since the cast uses as.
        /// </summary>
        private ProcessStateNodeDialogModel Dialog => base.Dialog as ProcessStateNodeDialogModel;

        /// <summary>
        /// Builds the dialog from the diagram and filters, lines it up with the preview node, and
        /// subscribes to its changes. The subscriptions match property names as strings, so
        /// renaming StateName, Icon or StereoTypeId stops the mirroring without any error.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<ProcessStateNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "StateName")
                    {
                        TmpNode.SemanticElement.StateName = dialogModel.SemanticElement.StateName;
                    }

                    if (e.PropertyName == "Icon")
                    {
                        TmpNode.SemanticElement.Icon = dialogModel.SemanticElement.Icon;
                    }
                };
            // The stereotype lives on the inner Element, so it needs its own subscription.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "StereoTypeId")
                    {
                        TmpNode.SemanticElement.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                    }
                };
            return dialogModel;
        }

        /// <summary>
        /// Copying the bounds and ZIndex makes the dialog sit exactly over the preview node.
        /// </summary>
        private void SetNodeDialogPosition(ProcessStateMachineStateNodeViewModel tmpNodeViewModel,
            ProcessStateNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("State");
        }

        /// <summary>
        /// Full type name of the semantic entity reported to the base handler.
        /// </summary>
        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
    }
}
