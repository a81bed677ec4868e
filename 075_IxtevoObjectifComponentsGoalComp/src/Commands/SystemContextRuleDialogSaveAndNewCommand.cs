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
    /// This command the save the dialog on the <see cref="SystemContextRuleDialogModel">dialog view model</see>
    /// and creates a new dialog by copying dialog view model and semantic element.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class SystemContextRuleDialogSaveAndNewCommand : ViewModelCommand<SystemContextRuleDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
        private const string OperationId = "InsertAndInitViewData";

        /// <summary>
        /// Saves the dialog and inits the new dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public SystemContextRuleDialogModel SaveDialogAndInitNew(SystemContextRuleDialogModel contextViewModel)
        {
            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = contextViewModel.ParentViewModel as SystemContextRuleNodeDialogModel;

            // save and init new applies to node
            if (contextDialogNode != null)
            {
                // Returns the new node dialog's semantic element; Execute does not reach this
                // branch because it routes node dialogs directly.
                return this.SaveNodeDialogAndInitNew(contextDialogNode).SemanticElement;
            }

            return contextViewModel.ExecuteSaveAndNewAction<SystemContextRuleDialogModel, SystemContextRuleViewModel>();
        }

        /// <summary>
        /// Order matters: the new dialog is made first, node properties and color are copied, and
        /// the diagram node is queued. Static dialog data is copied last so the new element
        /// receives the saved data.
        /// </summary>
        private SystemContextRuleNodeDialogModel SaveNodeDialogAndInitNew(SystemContextRuleNodeDialogModel contextViewModel)
        {
            List<ViewModel> additionalPropertiesToCopy = new List<ViewModel>();

            if (contextViewModel.ParentViewModel != null)
            {
                additionalPropertiesToCopy.Add(contextViewModel.ParentViewModel);
            }

            // save and init new semantic element
            var dialogModel = contextViewModel.ExecuteSaveAndNewAction<SystemContextRuleNodeDialogModel, SystemContextRuleNodeViewModel>(refreshRequests: additionalPropertiesToCopy);

            // copy node dialog properties
            dialogModel.CopyNodeDialogProperties(contextViewModel);
            // Set separately because the dispatched node reads its color from dialogModel.
            dialogModel.StereoTypeCustomColor = contextViewModel.StereoTypeCustomColor;

            // add new node for from from contextViewModel.Diagram
            var parentDiagram = contextViewModel.ParentViewModel as DiagramViewModel;

            // Non-diagram parents get a fresh dialog without a new node.
            if (parentDiagram != null)
            {
                // Runs later on the view thread because it changes diagram collections.
                ViewService.AsyncDispatch(() =>
                {
                    var newNode = dialogModel.InitNewTempNode<SystemContextRuleNodeViewModel>(parentDiagram.EntityId, parentDiagram);

                    // Binds the temp node to the new dialog so edits update it.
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
        public override void Execute(SystemContextRuleDialogModel contextViewModel, object contextView)
        {
            // DIALOG CASE
            if (!(contextViewModel.ParentViewModel is SystemContextRuleNodeDialogModel))
            {
                // The window is rebound to the new model before the dirty old instance is removed
                // from the factory.
                var dialogModel = this.SaveDialogAndInitNew(contextViewModel);

                PaneService.ChangeWindowDataContext(contextViewModel, dialogModel);
                PaneService.FocusFirstElement(dialogModel);

                // remove dirty dialog view model from factory
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

                return;
            }

            // DIALOG FROM DIAGRAM CASE
            var contextDialogNode = (SystemContextRuleNodeDialogModel)contextViewModel.ParentViewModel;
            // The cast cannot fail, because all other parent types returned earlier.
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
            // Matched by full type name; null or any other window type yields AdditionalChildren.
            if (contextViewModel?.GetType().FullName == $"{nameof(Ixtevo)}.{nameof(Objectif)}.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel")
            {
                return "SystemContextRuleNodes";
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
            var beginExecute = Task.Factory.StartNew(() => this.Execute((SystemContextRuleDialogModel)contextViewModel, contextView));

            // Reports each inner exception of a faulted task and always resets IsWorking.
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
