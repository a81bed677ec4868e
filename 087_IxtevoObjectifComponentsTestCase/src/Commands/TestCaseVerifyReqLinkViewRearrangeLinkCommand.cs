/*
 * Reroutes a requirement link on the verify view and refreshes it. Execute shows a wait cursor for
 * the TestCaseVerifyReqLinkViewModel type, then runs UpdateViewModel asynchronously. The cursor is
 * reset in a finally block. UpdateViewModel reroutes the link before it pushes the update.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2800)]
      public class TestCaseVerifyReqLinkViewRearrangeLinkCommand : UpdateViewCmd<TestCaseVerifyReqLinkViewModel>
    {
		protected override bool GetExecuteAsync(TestCaseVerifyReqLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

        public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
        {
            try
            {
                // The override is strong and is keyed to this view model type. It is always undone
                // by the finally block below, even when the update throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TestCaseVerifyReqLinkViewModel));

                // Execute always forces asynchronous execution, whatever GetExecuteAsync returns.
                UpdateViewModel(contextViewModel, executeAsync: true);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(TestCaseVerifyReqLinkViewModel contextViewModel, bool executeAsync)
        {
            // Rerouting comes first, so the update and query that follow carry the link in its new
            // route.
            contextViewModel.ReRouteLink();
			
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
        }
    }
}
