/*
 * Saves a standard port dialog and closes its view. When the dialog is nested in a
 * StandardPortNodeDialogModel, the node dialog is saved instead of the dialog itself. A null
 * EntityId selects insert and any other value selects update. BeginExecute runs this on a
 * background task and reports faults to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(500)]
    public class StandardPortDialogSaveCommand : ViewModelCommand<StandardPortDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(StandardPortDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is StandardPortNodeDialogModel nodeDialogModel)
            {
                // The node dialog leaves the factory before it is saved.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);
                // A null EntityId means the node was never stored, so it is inserted; otherwise
                // the existing entity is updated.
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
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                if (contextViewModel.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<StandardPortViewModel>(contextViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(contextViewModel);
                }
            }
            // The dirty flag and IsWorking are cleared before the view closes.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNode(StandardPortDialogModel contextViewModel, StandardPortNodeDialogModel nodeDialogModel)
        {
            // Part and reference parents use BlockService "InsertPortPart" with the parent and
            // node dialog; other parents insert into their "StandardPortNodes" collection.
            if (nodeDialogModel.ParentViewModel is PartNodeViewModel || nodeDialogModel.ParentViewModel is ReferenceNodeViewModel)
            {
                const string operationId = "InsertPortPart";
                bool isInContext = false;
                var relatedViewModels = new List<ViewModel>();
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", operationId, nodeDialogModel, new[] { nodeDialogModel.ParentViewModel, nodeDialogModel }, relatedViewModels, isInContext);
            }
            else
            {
                ViewModelService.InsertViewModelAndQueryResult<StandardPortNodeViewModel>(nodeDialogModel.ParentViewModel, nodeDialogModel, "StandardPortNodes");
            }
        }

        /// <summary>
        /// IsWorking stays true until the continuation runs after a success or a fault, and each
        /// inner exception of a faulted task is reported.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((StandardPortDialogModel)contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                if (task.IsFaulted
                && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                }
                IsWorking = false;
            });
        }
    }
}
