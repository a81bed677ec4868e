/*
 * Saves a system context rule edited in a dialog and then closes the dialog. Execute branches on
 * the dialog's parent. A SystemContextRuleNodeDialogModel parent has its node removed from the
 * view model factory and then inserted if it has no entity id, or updated if it has one. Any other
 * parent uses the generic ExecuteSaveAction. BeginExecute runs Execute as a task, reports any
 * exceptions through ErrorProvider and clears IsWorking when the task ends. GetOwnerCollectionName
 * chooses a collection name from the type of the context window.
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
    /// Saves rule.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class SystemContextRuleDialogSaveCommand : ViewModelCommand<SystemContextRuleDialogModel>, IAsyncViewModelCommand
    {
        /// <see cref="IViewModelCommand.Execute(ViewModel, object)"/>
        public override void Execute(SystemContextRuleDialogModel contextViewModel, object contextView)
        {
            // A node dialog parent means the rule appears on a diagram, so the node model is what
            // gets inserted or updated.
            if (contextViewModel.ParentViewModel is SystemContextRuleNodeDialogModel)
            {
                var systemContextRuleNode = contextViewModel.ParentViewModel as SystemContextRuleNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(systemContextRuleNode, true);
                // A null EntityId marks a node that is not stored yet. It is inserted and read
                // back as a SystemContextRuleNodeViewModel; a node with an id is updated instead.
                if (systemContextRuleNode.EntityId == null)
                {
                    ViewModelService.InsertViewModelAndQueryResult<SystemContextRuleNodeViewModel>(systemContextRuleNode);
                }
                else
                {
                    ViewModelService.UpdateViewModel(systemContextRuleNode);
                }
            }
            else
            {
                // Every other parent takes the shared save path, typed from the rule dialog to
                // SystemContextRuleViewModel.
                contextViewModel.ExecuteSaveAction<SystemContextRuleDialogModel, SystemContextRuleViewModel>();
            }

            // Both branches end here. The dialog is marked clean and not working, and then its
            // view is closed.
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
            // The match uses the full type name. For example, a SystemContextDiagramWindowModel
            // context yields "SystemContextRuleNodes", and any other context yields
            // "AdditionalChildren".
            if (contextViewModel.GetType().FullName == newWindowContextName)
            {
                return "SystemContextRuleNodes";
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
            // IsWorking is set before the task starts, so the command reads as busy for the whole
            // save.
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
                Execute((SystemContextRuleDialogModel)contextViewModel, contextView));

            // The continuation runs after success and after a fault alike. Each inner exception of
            // a faulted task goes to ErrorProvider, and IsWorking is cleared in every case.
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
