/*
 * Check-in command for the test case dialog that updates the dialog's view model, marks it
 * read-only, releases its lock through the lock service's Unlock operation and closes its panes.
 * Execute dispatches removal of an undocked dialog model from the view model factory, sets
 * DialogResult and calls UpdateViewModel. The finally block then unlocks in every case but closes
 * panes only when no ValidationException occurred. BeginExecute runs Execute on a task, reports
 * its failures through ErrorProvider, and keeps IsWorking true while the task runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// The command sits at position 3000 and requires Create access.
    /// </summary>
    [CommandPosition(3000)]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class TestCaseDialogCheckInCommand : ExecuteCmd<TestCaseDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "Unlock";
            }
        }

        public override ViewModel Execute(TestCaseDialogModel contextViewModel, bool executeAsync)
        {
            bool checkedIn = true;
            try
            {
                // Removal from the factory goes through the view service dispatcher and applies
                // only when the dialog's content pane is not docked in the document content host.
                ViewModelService.ViewService.Dispatch(new Action(() =>
                {
                    if (!WpfViewService.PaneService.IsContentPaneDockedToDocumentContentHost(contextViewModel))
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                    }
                }), null);
                contextViewModel.DialogResult = true;
                // A ValidationException from the update is the one failure that clears checkedIn;
                // any other exception leaves it true and propagates after the finally block.
                ViewModelService.UpdateViewModel(contextViewModel, false, null);
            }
            catch (ValidationException validationException)
            {
                checkedIn = false;
                throw validationException;
            }
            finally
            {
                // IsReadOnly mirrors checkedIn: it is true after success or a non-validation
                // failure and false after a validation failure. Unlock is called in either case,
                // with a null parameter view model.
                contextViewModel.IsReadOnly = checkedIn;
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, (ViewModel)null, null, false, null);
                // Panes outside the document content host are closed only when checkedIn is still
                // true, again via the dispatcher.
                if (checkedIn)
                {
                    ViewModelService.ViewService.Dispatch(new Action(() =>
                    {
                        WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel);
                    }), null);
                }
            }

            // The command returns no view model.
            return null;
        }

        /// <summary>
        /// IsWorking is set before the task starts and cleared in the continuation whether the task
        /// completed or faulted; each inner exception of a faulted task is added to ErrorProvider
        /// separately.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((TestCaseDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(task =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
