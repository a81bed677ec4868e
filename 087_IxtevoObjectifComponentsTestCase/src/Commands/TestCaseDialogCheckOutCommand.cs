/*
 * Check-out command for the test case dialog that locks the entity through the lock service's
 * LockWithVersionCheck operation and makes the dialog editable once the lock is held. A version
 * conflict triggers one refresh and a single retry. Every other failure, including a failed retry,
 * is caught and sent to ErrorProvider, and IsReadOnly stays unchanged. BeginExecute runs the
 * command on a task and keeps IsWorking true while it runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// The command sits at position 3100 and requires Create access.
    /// </summary>
    [CommandPosition(3100)]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class TestCaseDialogCheckOutCommand : ExecuteCmd<TestCaseDialogModel>, IAsyncViewModelCommand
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
                return "LockWithVersionCheck";
            }
        }

        public override ViewModel Execute(TestCaseDialogModel contextViewModel, bool executeAsync)
        {
            try
            {
                try
                {
                    // The dialog model is passed both as the context and as the operation's
                    // parameter view model.
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false, null);
                }
                catch (MultiUserException multiUserException)
                {
                    // Only EntityVersionConflict is retried: the view model is refreshed with
                    // int.MaxValue as its second argument and the lock is requested once more. Any
                    // other MultiUserException kind is rethrown to the outer handler.
                    if (multiUserException.Kind == MultiUserExceptionKind.EntityVersionConflict)
                    {
                        ViewModelService.RefreshViewModel(contextViewModel, int.MaxValue, false);
                        ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, false, null);
                    }
                    else
                    {
                        throw;
                    }
                }
                // This line is reached only when one of the lock calls returned normally.
                contextViewModel.IsReadOnly = false;
            }
            catch (Exception exception)
            {
                // Exceptions are reported here and not rethrown, so Execute returns null on
                // failure as well as on success.
                ErrorProvider.Instance.AddError(exception);
            }

            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true until the continuation runs, whether the task completed or
            // faulted.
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
