using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    /// <summary>
    /// Undo Check Out Command
    /// </summary>
    [CommandPosition(3300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseDialogUndoCheckOutCommand : ExecuteCmd<TestCaseDialogModel> {

        /// <summary>
        /// The RIA Framework Entity Service Id where the Operation is defined.
        /// Examples of service ids are:
        /// ApplicationService id:
        /// "Ixtevo.Objectif.Components.{APPLICATION}Component.{APPLICATION}ViewModels.{APPLICATION}Service"
        /// where {Application} is replaced by the name of the Application the service is responsible for.
        /// LockService id:
        /// "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService"
        /// </summary>
        protected override string ModelServiceId {
            // Undoing a checkout is the Unlock operation of the lock service, the same pair the
            // close command uses.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService"; }
        }

        /// <summary>
        /// The name of the Operation.
        /// </summary>
        protected override string OperationId {
            get { return "Unlock"; }
        }

        /// <summary>
        /// Returns a list of view models that shall be refreshed after the operation execution.
        /// If a view model is refreshed all dependant view models are refreshed too.
        /// By default refreshing is done in envmod before evaluation, because after execution the
        /// application may not be in a 'healthy' state. This can be changed by overriding RefreshDone().
        /// Default behaviour refreshes the 'contextViewModel'.
        /// </summary>
        /// <param name="contextViewModel">The view model the command was executed on.</param>
        /// <returns>The view mdodels to refresh.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(TestCaseDialogModel contextViewModel) {
            var viewModelsToRefresh = new List<ViewModel>();
            viewModelsToRefresh.Add(contextViewModel);
            // Returns an empty list, so the base command refreshes nothing; Execute refreshes the
            // model itself.
            return new List<ViewModel>();
        }

        /// <summary>
        /// Returns true to execute the operation asynchronously, otherwise false.
        /// Async processing can saver time but reduces error feedback for simple operations.
        /// ViewModelService also has an execution mode  parameter for async and sync operation execution:
        /// ViewModelService.ExecuteOperationAsync
        /// </summary>
        /// <param name="contextViewModel">The view model the command was executed on.</param>
        /// <returns>True if the operation is to be executed asynchronously; otherwise; False.</returns>
        protected override bool GetExecuteAsync(TestCaseDialogModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Undo Check Out on test case dialog
        /// </summary>
        /// <param name="contextViewModel">The view model the command was executed on.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView) {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof (ViewModel));
            try {
                // The last argument false runs the unlock synchronously, so IsReadOnly is only set
                // after the lock is released.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, (ViewModel)null, null, false);//execute service
                contextViewModel.IsReadOnly = true;
                // int.MaxValue as depth refreshes the whole tree below the model so the discarded
                // edits are reloaded.
                ViewModelService.RefreshViewModel(contextViewModel, int.MaxValue);
            } catch {
                throw;
            } finally {
                // Runs even if the unlock fails; the panes outside the document content host close
                // and the document pane stays.
                WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
