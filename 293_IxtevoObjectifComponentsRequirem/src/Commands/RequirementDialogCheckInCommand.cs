using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Describes the logic to remove a lock
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4200)]
    [IsSessionContextIndependent]
    public class RequirementDialogCheckInCommand : ExecuteCmd<RequirementDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// ModelServiceId
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // Must match the registered id of the lock service.
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
            }
        }
        /// <summary>
        /// OperationId
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "Unlock";
            }
        }

        /// <summary>
        /// Represents the Execute method
        /// </summary>
        /// <param name="viewModel">RequirementDialogModel</param>
        /// <param name="executeAsync">executeAsync</param>
        /// <returns>ViewModel</returns>
        public override ViewModel Execute(RequirementDialogModel contextViewModel, Boolean executeAsync)
        {
            bool saved = false;
            var dialogResult = contextViewModel.DialogResult;
            try
            {
                // Dispatched to the UI thread, since Execute can run on a worker task from
                // BeginExecute.
                ViewModelService.ViewService.Dispatch(new Action(() =>
                {
                    // Close Editor only if it is not docked
                    if (!WpfViewService.PaneService.IsContentPaneDockedToDocumentContentHost(contextViewModel))
                    {
                        // remove view and model from factory before update to avoid secondary update or change based comand updates
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                    }
                }));

                // DialogResult true marks the close as a save, so CanClose skips its
                // save-or-discard prompt.
                contextViewModel.DialogResult = true;
                // Saves the edited requirement before the lock is released further down.
                ViewModelService.UpdateViewModelAndQueryResult(null, contextViewModel, false);
                saved = true;
            }
            finally
            {
                if (saved)
                {
                    // mark requirement as read only here to change UI editor to read only
                    // this action triggers also the UI GUI replacement
                    contextViewModel.IsReadOnly = true;
                
                    // The unlock runs only after a successful save, so the lock and the unsaved
                    // edits are kept when saving fails.
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, (ViewModel)null, null, false, null);

               
                    ViewModelService.ViewService.Dispatch(new Action(()=>
                    {
                        // Docked editors stay open, now read-only; any other panes for this model are
                        // closed.
                        WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel);
                    }));
                }
                else
                {
                    // A failed save keeps the close prompt for the unsaved edits.
                    contextViewModel.DialogResult = dialogResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Execute, if user open dialog from result list
        /// </summary>
        /// <param name="contextViewModel">RequirementDialogModel</param>
        /// <param name="contextView">~</param>
        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            // IsWorking stays true until the continuation below has run, whether the task failed
            // or not.
            IsWorking = true;
            var summaryTask = Task.Factory.StartNew(() => 
            {
                this.Execute((RequirementDialogModel)contextViewModel, contextView);
            });
           
            summaryTask.ContinueWith(a=>
            {
                if (summaryTask.IsFaulted && summaryTask.Exception != null)
                {
                    // Errors from the background run are handed to the error provider instead of
                    // being lost with the task.
                    foreach (var faultEx in summaryTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(faultEx);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
