/*
 * Saves a port dialog and closes its view. When the dialog belongs to a PortNodeDialogModel, the
 * node is inserted if it has no EntityId yet and updated otherwise. Without a node parent, the
 * dialog's own save action stores a PortViewModel. BeginExecute wraps Execute in a background task
 * with fault reporting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PortDialogSaveCommand : ViewModelCommand<PortDialogModel>, IAsyncViewModelCommand
    {

        #region Methods

        public override void Execute(PortDialogModel contextViewModel, object contextView)
        {
            var nodeDialogModel = contextViewModel.ParentViewModel as PortNodeDialogModel;
            if (nodeDialogModel != null)
            {
                // The node dialog is removed from the factory before it is saved. A null EntityId
                // marks a node that has not been stored yet.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);

                if (nodeDialogModel.EntityId == null)
                {
                    InsertNode(contextViewModel, nodeDialogModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(nodeDialogModel);
                }
            }
            else
            {
                // With no node parent, the port dialog itself is removed from the factory and
                // saved through its save action.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                contextViewModel.ExecuteSaveAction<PortDialogModel, PortViewModel>();
            }
            // Every path that completes ends here, clearing the dirty and busy flags and closing
            // the view.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNode(PortDialogModel contextViewModel, PortNodeDialogModel nodeDialogModel)
        {
            // Ports on part or reference nodes go through the BlockService InsertPortPart
            // operation, with the owner and the node dialog as arguments and empty init arguments.
            // Any other owner gets the node inserted into its PortNodes collection.
            if (nodeDialogModel.ParentViewModel is PartNodeViewModel || nodeDialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                const bool isCalculationAttribute = false;
                var initArgs = new List<ViewModel>();
                var args = new[]
                                    {
                                        nodeDialogModel.ParentViewModel,
                                        nodeDialogModel
                                    };

                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                    "InsertPortPart",
                    nodeDialogModel,
                    args,
                    initArgs,
                    isCalculationAttribute);
            }
            else
            {
                ViewModelService.InsertViewModelAndQueryResult<PortNodeViewModel>(
                    nodeDialogModel.ParentViewModel,
                    nodeDialogModel,
                    "PortNodes");
            }
        }

        /// <summary>
        /// Any exception from Execute, including the cast to PortDialogModel, skips the close in
        /// Execute. The continuation still reports it and resets IsWorking.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task task = Task.Factory.StartNew(() => Execute((PortDialogModel)contextViewModel, contextView));
            task.ContinueWith(c =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }

        #endregion Methods
    }
}
