using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {    
    /// <summary>
    /// Create Test Case (Test Step) Command
    /// </summary>
    [CommandPosition(3400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class TestCaseDialogCreateTestCaseCommand : ViewModelCommand<TestCaseDialogModel>, IAsyncViewModelCommand {

        /// <summary>
        /// Triggers opening of TestCaseDialog for new test case.
        /// </summary>
        /// <param name="contextViewModel">The view model the command was executed on.</param>
        /// <param name="contextView">The context view.</param>        
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView) {
            // True marks the result as handled, so closing the panes does not ask whether to save
            // changes.
            contextViewModel.DialogResult = true;
            // Closing panes touches WPF views, so it is dispatched to the UI thread; Execute may
            // run on a worker task from BeginExecute.
            ViewModelService.ViewService.Dispatch(new Action(() => {
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }));
            // The new test case is inserted as a child under "AdditionalChildren" at position 3.
            var queriedTestCase = ViewModelService.InsertViewModelAndQueryResult<TestCaseViewModel>(contextViewModel, contextViewModel, "AdditionalChildren", 3, false);
            var viewModelsToRefresh = new List<ViewModel>();
            viewModelsToRefresh.Add(contextViewModel);
            try {
                if (contextViewModel.ProcessResultAction != null) {
                    // The caller receives the new test case; exceptions thrown by the callback are
                    // swallowed.
                    contextViewModel.ProcessResultAction(queriedTestCase);
                }
            } catch (Exception ) {
            }
        }

        /// <summary>
        /// NOTE: This implementation is intended for special 'lock commands' which shall be executed at Application Multi-user wait cursor level 'Lock'.
        /// If the command is executed asynchronously any cursor changes by executing master command (if command execution is triggered on a command node, see <seealso cref="BeginExecute(ViewModel, object)" / > )
        /// or execute operation in view model service will be suppressed (concurrent master commands like 'AccessCheckCmd' would reset the wait cursor).
        /// </summary>
        /// <param name="contextViewModel">Context of command execution (can be null)</param><param name="contextView">View on which the command is executed(can be null)</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView) {
            // IsWorking stays true until the continuation runs, whether Execute succeeded or
            // faulted.
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((TestCaseDialogModel)contextViewModel, contextView));
            // Each inner exception of a faulted task is reported one by one; exceptions are not
            // rethrown to the caller.
            beginExecute.ContinueWith(c => {
                if (beginExecute.IsFaulted) {
                    if (beginExecute.Exception != null) {
                        foreach (var exception in beginExecute.Exception.InnerExceptions) {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                }
                IsWorking = false;
            }
            );
        }
    }
}
