/*
 * Saves a planned system edited in a dialog and then closes that dialog. Execute branches on the
 * dialog's parent. A PlannedSystemNodeDialogModel parent has its node removed from the view model
 * factory and then inserted if it has no entity id yet, or updated if it has one. Any other parent
 * goes through the generic ExecuteSaveAction. BeginExecute runs Execute as a task started with
 * Task.Factory.StartNew, reports any exceptions through ErrorProvider and keeps IsWorking set
 * while the work runs. GetOwnerCollectionName picks a collection name from the type of the context
 * window.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Saves planned system.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(400)]
    public class PlannedSystemDialogSaveCommand : ViewModelCommand<PlannedSystemDialogModel>, IAsyncViewModelCommand
    {
        /// <see cref="IViewModelCommand.Execute(ViewModel, object)"/>
        public override void Execute(PlannedSystemDialogModel contextViewModel, object contextView)
        {
            // When the dialog sits under a node dialog, the node model is persisted rather than
            // the plain planned system dialog.
            if (contextViewModel.ParentViewModel is PlannedSystemNodeDialogModel)
            {
                var plannedSystemNode = contextViewModel.ParentViewModel as PlannedSystemNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(plannedSystemNode, true);
                // A null EntityId marks a node that is not stored yet. Such a node is inserted and
                // read back as a PlannedSystemNodeViewModel; a node that has an id is updated in
                // place.
                if (plannedSystemNode.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<PlannedSystemNodeViewModel>(plannedSystemNode);
                }
                else
                {
                    ViewModelService.UpdateViewModel(plannedSystemNode);
                }
            }
            else
            {
                // Any parent other than a node dialog takes the shared save path, typed from the
                // dialog model to PlannedSystemViewModel.
                contextViewModel.ExecuteSaveAction<PlannedSystemDialogModel, PlannedSystemViewModel>();
            }

            // Both branches reach this point. The dialog is marked clean and not working before
            // its view is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Gets the (owner) collection name.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            var newWindowContextName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel";
            // The comparison uses the context's full type name. For example, a
            // SystemContextDiagramWindowModel context yields "PlannedSystemNodes", and a context
            // of any other type yields "AdditionalChildren".
            if (contextViewModel.GetType().FullName == newWindowContextName)
            {
                return "PlannedSystemNodes";
            }
            return "AdditionalChildren";
        }

        /// <summary>
        /// Execute command in another thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, so the command reports busy for the whole
            // background save.
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
                Execute((PlannedSystemDialogModel)contextViewModel, contextView));

            // The continuation runs whether the task succeeded or faulted. On a fault, each inner
            // exception is handed to ErrorProvider and none is rethrown. IsWorking is cleared in
            // every case.
            task.ContinueWith(a =>
            {
                if (task.IsFaulted)
                {
                    if (task.Exception != null)
                    {
                        foreach (var ex in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                }

                IsWorking = false;
            });
        }
    }
}
