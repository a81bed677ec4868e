/*
 * Handles OK in a requirement dialog. It marks the dialog as accepted, closes the dialog's panes,
 * inserts a new SystemRequirementViewModel into the dialog model and passes that view model to the
 * dialog's result action. BeginExecute runs this sequence on a background task, keeps IsWorking
 * true until the task ends and reports each failure to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Creates a requirement when clicking OK in the dialog
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4600)]
    [IsSessionContextIndependent]
    public class RequirementDialogCreateRequirementCommand : ViewModelCommand<RequirementDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Executes this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            contextViewModel.DialogResult = true;

            // Pane closing goes through the view service's Dispatch rather than being called
            // directly, because Execute may run on the background task started by BeginExecute.
            ViewModelService.ViewService.Dispatch(new Action(delegate { WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel); }), null); 

            // The new requirement is inserted at index 0 of the dialog model's AdditionalChildren
            // collection.
            SystemRequirementViewModel newVm = ViewModelService.InsertViewModelAndQueryResult<SystemRequirementViewModel>(contextViewModel, contextViewModel, "AdditionalChildren", 0, false, null);
            contextViewModel.SafeProcessResultAction(newVm);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task task = Task.Factory.StartNew(() => { this.Execute((RequirementDialogModel)contextViewModel, contextView); });

            task.ContinueWith((a) =>
            {
                // The exceptions of a faulted task, including a failed cast of the context, are
                // unwrapped from the AggregateException and each is reported on its own.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                // IsWorking is reset whether the task succeeded or failed, because the
                // continuation runs in both cases.
                IsWorking = false;
            });
        }
    }
}
