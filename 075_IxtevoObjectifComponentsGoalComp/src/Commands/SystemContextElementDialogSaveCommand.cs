/*
 * Saves a system context element edited in a dialog and then closes the dialog. Execute branches
 * on the dialog's parent. A SystemContextElementNodeDialogModel parent has its node removed from
 * the view model factory and then inserted if it has no entity id, or updated if it has one. Any
 * other parent goes through the generic ExecuteSaveAction. BeginExecute runs Execute as a task,
 * sends any exceptions to ErrorProvider and keeps IsWorking set while the task runs.
 * GetOwnerCollectionName chooses a collection name from the type of the context window.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Saves element.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class SystemContextElementDialogSaveCommand : ViewModelCommand<SystemContextElementDialogModel>, IAsyncViewModelCommand
    {
        /// <see cref="IViewModelCommand.Execute(ViewModel, object)"/>
        public override void Execute(SystemContextElementDialogModel contextViewModel, object contextView)
        {
            // A node dialog parent means the element is drawn on a diagram, so the node model is
            // persisted rather than the plain element dialog.
            if (contextViewModel.ParentViewModel is SystemContextElementNodeDialogModel)
            {
                var systemContextElementNode = contextViewModel.ParentViewModel as SystemContextElementNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(systemContextElementNode, true);
                // A null EntityId marks a node that is not stored yet. It is inserted and read
                // back as a SystemContextElementNodeViewModel; a node with an id is updated.
                if (systemContextElementNode.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<SystemContextElementNodeViewModel>(systemContextElementNode);
                }
                else
                {
                    ViewModelService.UpdateViewModel(systemContextElementNode);
                }
            }
            else
            {
                // Every other parent uses the shared save path, typed from the element dialog to
                // SystemContextElementViewModel.
                contextViewModel.ExecuteSaveAction<SystemContextElementDialogModel, SystemContextElementViewModel>();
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
            // The comparison is on the full type name. For example, a
            // SystemContextDiagramWindowModel context yields "SystemContextElementNodes", and a
            // context of any other type yields "AdditionalChildren".
            if (contextViewModel.GetType().FullName == newWindowContextName)
            {
                return "SystemContextElementNodes";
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
            // The flag is raised before the task is started, so the busy state covers the whole
            // background save.
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
                Execute((SystemContextElementDialogModel)contextViewModel, contextView));

            // The continuation runs once the task ends, whether it succeeded or faulted. On a
            // fault, each inner exception is handed to ErrorProvider and none is rethrown.
            // IsWorking is then cleared.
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
