/*
 * Checks out a requirement dialog for editing. It calls the lock service's LockWithVersionCheck
 * operation and, once the lock is held, clears IsReadOnly. On a version conflict the dialog is
 * refreshed and the lock is tried once more. Every other failure, including a failed retry, is
 * caught and reported to ErrorProvider, and IsReadOnly is left unchanged. BeginExecute runs the
 * command on a separate task and flags the work with IsWorking.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Describes the logic for check out command
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4300)]
    [IsSessionContextIndependent]
    public class RequirementDialogCheckOutCommand : ExecuteCmd<RequirementDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// ModelServiceId
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // This is the same lock service that the check-in and close commands call with
                // Unlock.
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
                return "LockWithVersionCheck";
            }
        }

        /// <summary>
        /// Adds nothing to the base check.
        /// </summary>
        public override Boolean CanExecute(RequirementDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Represents the Execute
        /// </summary>
        /// <param name="viewModel">RequirementDialogModel</param>
        /// <param name="executeAsync">executeAsync</param>
        /// <returns>ViewModel</returns>
        public override ViewModel Execute(RequirementDialogModel contextViewModel, Boolean executeAsync)
        {
            try
            {
                try
                {
                    // First lock attempt, with the dialog model passed as both the context and the
                    // target view model.
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false, null);
                }
                catch (MultiUserException e)
                {
                    if (e.Kind == MultiUserExceptionKind.EntityVersionConflict)
                    {
                        // Reloads the dialog before the single retry. A second failure of any kind
                        // is not caught here and reaches the outer catch.
                        ViewModelService.RefreshViewModel(contextViewModel, Int32.MaxValue, false);
                        ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false, null);
                    }
                    else
                    {
                        // Other kinds of multi-user error also go to the outer catch.
                        throw;
                    }
                }

                // Reached only when a lock attempt succeeded; this makes the dialog editable.
                contextViewModel.IsReadOnly = false;
            }
            catch (Exception e)
            {
                // Any failure is reported here and not rethrown, so callers never see an exception
                // from this method.
                ErrorProvider.Instance.AddError(e);
            }

            // Always null, whether the lock succeeded or not.
            return null;
        }
        /// <summary>
        /// Execute, if user open dialog from result list
        /// </summary>
        /// <param name="contextViewModel">RequirementDialogModel</param>
        /// <param name="contextView">~</param>
        public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            // IsWorking is set before the task starts and cleared only in the continuation,
            // whether the task faulted or not.
            IsWorking = true;
            var summaryTask = Task.Factory.StartNew(() =>
            {
                this.Execute((RequirementDialogModel)contextViewModel, contextView);
            });

            summaryTask.ContinueWith(a =>
            {
                // Each inner exception of a faulted task is reported on its own.
                if (summaryTask.IsFaulted && summaryTask.Exception != null)
                {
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
