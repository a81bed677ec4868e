using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This command the save the dialog on the <see cref="SystemContextElementDialogModel">dialog view model</see>
    /// and creates a new dialog by copying dialog view model and semantic element.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class SystemContextElementDialogSaveAndNewCommand : ViewModelCommand<SystemContextElementDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Saves the dialog and inits the new dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public SystemContextElementDialogModel SaveDialogAndInitNew(SystemContextElementDialogModel contextViewModel)
        {
            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = contextViewModel.ParentViewModel as SystemContextElementNodeDialogModel;

            // save and init new applies to node
            if (contextDialogNode != null)
            {
                // Returns the semantic element of the new node dialog; Execute handles the node
                // branch itself and does not reach this line.
                return this.SaveNodeDialogAndInitNew(contextDialogNode).SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<SystemContextElementDialogModel, SystemContextElementViewModel>();
        }

        /// <summary>
        /// Order matters: create the new dialog, then copy node properties and color, then queue
        /// the diagram node. Static dialog data is copied last so the new element sees the saved
        /// data.
        /// </summary>
        private SystemContextElementNodeDialogModel SaveNodeDialogAndInitNew(SystemContextElementNodeDialogModel contextViewModel)
        {
            List<ViewModel> additionalPropertiesToCopy = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                additionalPropertiesToCopy.Add(contextViewModel.ParentViewModel);
            }

            // save and init new semantic element
            var dialogModel = contextViewModel.ExecuteSaveAndNewAction<SystemContextElementNodeDialogModel, SystemContextElementNodeViewModel>(refreshRequests: additionalPropertiesToCopy);

            // copy node dialog properties
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            // Set explicitly because the queued node copies its color from dialogModel.
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            // add new node for from from contextViewModel.Diagram
            var parentDiagram = contextViewModel.ParentViewModel as DiagramViewModel;

            // Only a diagram parent gets a new node; other parents just get the new dialog.
            if (parentDiagram != null)
            {
                // Dispatched to the view thread; it may run after the window already shows the new
                // dialog.
                ViewService.AsyncDispatch(() =>
                {
                    var newNode = dialogModel.InitNewTempNode<SystemContextElementNodeViewModel>(parentDiagram.EntityId, parentDiagram);

                    // Links the temp node to the new dialog so property changes reach the node.
                    newNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(parentDiagram.OwnerEntityId, dialogModel);
                    newNode.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    parentDiagram.AddNode(newNode, this.GetOwnerPropertyName(parentDiagram));
                    parentDiagram.BringToFront(newNode);
                });
            }

            // Prerequisite: the singleton instance of the static dialog has the newly added data
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel.SemanticElement, dialogModel.SemanticElement);

            return dialogModel;
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">The command context view model.</param>
        /// <param name="contextView">The command context view.</param>
        public override void Execute(SystemContextElementDialogModel contextViewModel, object contextView)
        {
            // DIALOG CASE
            if (!(contextViewModel.ParentViewModel is SystemContextElementNodeDialogModel))
            {
                // Unlike the planned-system and rule commands, this type also copies static dialog
                // data between the old and new dialog models before rebinding the window.
                var dialogModel = this.SaveDialogAndInitNew(contextViewModel);

                // Copies from the saved dialog into the new one before the window switches to it.
                DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, dialogModel);
                // The old dirty instance is removed from the factory after rebinding.
                PaneService.ChangeWindowDataContext(contextViewModel, dialogModel);

                PaneService.FocusFirstElement(dialogModel);

                // remove dirty dialog view model from factory
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

                return;
            }

            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = (SystemContextElementNodeDialogModel)contextViewModel.ParentViewModel;
            var newDialogNode = this.SaveNodeDialogAndInitNew(contextDialogNode);

            // Copies static data from the child dialog model into the new node dialog.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogNode);
            PaneService.ChangeWindowDataContext(contextDialogNode, newDialogNode);
            PaneService.FocusFirstElement(newDialogNode);
        }

        /// <summary>
        /// Gets the name of the owner node collection property.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>Name of the owner property.</returns>
        public string GetOwnerPropertyName(ViewModel contextViewModel)
        {
            // No null-conditional here, so a null argument throws. The caller passes a non-null
            // diagram. Matching by full name falls back to AdditionalChildren for any other type.
            if (contextViewModel.GetType().FullName == $"{nameof(Ixtevo)}.{nameof(Objectif)}.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")
            {
                return "SystemContextElementNodes";
            }

            return nameof(ViewModel.AdditionalChildren);
        }

        #region command async

        /// <summary>
        /// The BeginExecute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // is working
            IsWorking = true;

            // start execute as task
            var beginExecute = Task.Factory.StartNew(() => this.Execute((SystemContextElementDialogModel)contextViewModel, contextView));

            // Always clears IsWorking. Faults are reported per inner exception rather than
            // rethrown.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                // is not working
                IsWorking = false;
            });
        }

        #endregion
    }
}
