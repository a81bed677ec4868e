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
    /// This command the save the dialog on the <see cref="PlannedSystemDialogModel">dialog view model</see>
    /// and creates a new dialog by copying dialog view model and semantic element.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PlannedSystemDialogSaveAndNewCommand : ViewModelCommand<PlannedSystemDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Saves the dialog and inits the new dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public PlannedSystemDialogModel SaveDialogAndInitNew(PlannedSystemDialogModel contextViewModel)
        {
            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = contextViewModel.ParentViewModel as PlannedSystemNodeDialogModel;

            // save and init new applies to node
            if (contextDialogNode != null)
            {
                // Returns the semantic element of the new node dialog, so a caller from this
                // branch gets the plain dialog model while the node dialog stays unhandled here;
                // Execute takes this branch itself instead.
                return this.SaveNodeDialogAndInitNew(contextDialogNode).SemanticElement;
            }

            // DIALOG CASE
            List<ViewModel> additionalPropertiesToCopy = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                additionalPropertiesToCopy.Add(contextViewModel.ParentViewModel);
            }

            // Only the node path passes additionalPropertiesToCopy; the list built above is not
            // handed to this call.
            return contextViewModel.ExecuteSaveAndNewAction<PlannedSystemDialogModel, PlannedSystemViewModel>();
        }

        /// <summary>
        /// Order matters: the new dialog is created first, then node properties and color are
        /// copied. The diagram node is queued, and the static dialog data is copied last, so the
        /// new element holds the just-saved data.
        /// </summary>
        private PlannedSystemNodeDialogModel SaveNodeDialogAndInitNew(PlannedSystemNodeDialogModel contextViewModel)
        {
            List<ViewModel> additionalPropertiesToCopy = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                additionalPropertiesToCopy.Add(contextViewModel.ParentViewModel);
            }

            // save and init new semantic element
            var dialogModel = contextViewModel.ExecuteSaveAndNewAction<PlannedSystemNodeDialogModel, PlannedSystemNodeViewModel>(refreshRequests: additionalPropertiesToCopy);

            // copy node dialog properties
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            // CopyNodeDialogProperties is not relied on for the stereotype color; it is set
            // separately so the queued node below can read it from dialogModel.
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            // add new node for from from contextViewModel.Diagram
            var parentDiagram = contextViewModel.ParentViewModel as DiagramViewModel;

            // A dialog whose parent is not a diagram gets a new dialog but no new node.
            if (parentDiagram != null)
            {
                // Node creation touches the diagram's UI collections, so it is dispatched to the
                // view thread; it may run after this method has returned and the window has
                // switched context.
                ViewService.AsyncDispatch(() =>
                {
                    var newNode = dialogModel.InitNewTempNode<PlannedSystemNodeViewModel>(parentDiagram.EntityId, parentDiagram);

                    // Ties the temp node to the new dialog so edits there show on the node before
                    // it is saved.
                    newNode.InitSemanticElementAndAttachTmpNodeToPropertyChanged(parentDiagram.OwnerEntityId, dialogModel);
                    newNode.StereoTypeCustomColor = dialogModel.StereoTypeCustomColor;
                    // The owner property decides which collection on the diagram receives the
                    // node.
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
        public override void Execute(PlannedSystemDialogModel contextViewModel, object contextView)
        {
            // DIALOG CASE
            if (!(contextViewModel.ParentViewModel is PlannedSystemNodeDialogModel))
            {
                // Plain dialog: the window is rebound to the fresh model, and the old dirty
                // instance is then dropped from the factory, so later lookups do not return the
                // saved one.
                var dialogModel = this.SaveDialogAndInitNew(contextViewModel);

                PaneService.ChangeWindowDataContext(contextViewModel, dialogModel);
                PaneService.FocusFirstElement(dialogModel);

                // remove dirty dialog view model from factory
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

                return;
            }

            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = (PlannedSystemNodeDialogModel)contextViewModel.ParentViewModel;
            // The cast is safe because the check above returned for every other parent type,
            // including null.
            var newDialogNode = this.SaveNodeDialogAndInitNew(contextDialogNode);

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
            // The type is matched by full name, so a renamed or moved
            // SystemContextDiagramWindowModel falls back to AdditionalChildren. A null diagram
            // also falls back through the null-conditional.
            if (contextViewModel?.GetType().FullName == $"{nameof(Ixtevo)}.{nameof(Objectif)}.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")
            {
                return "PlannedSystemNodes";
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
            var beginExecute = Task.Factory.StartNew(() => this.Execute((PlannedSystemDialogModel)contextViewModel, contextView));

            // Runs on success and on failure. Each inner exception of a faulted task goes to the
            // error provider, and IsWorking is always reset.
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
