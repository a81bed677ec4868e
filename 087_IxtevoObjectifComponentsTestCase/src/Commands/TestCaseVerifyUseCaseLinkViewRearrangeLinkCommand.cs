/*
 * Reroutes a use case link on the verify view and refreshes it. Execute shows a wait cursor for
 * the TestCaseVerifyUseCaseLinkViewModel type and calls UpdateViewModel asynchronously. The cursor
 * is reset in a finally block even when the update throws. UpdateViewModel reroutes the link
 * before it sends the update.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2700)]
      public class TestCaseVerifyUseCaseLinkViewRearrangeLinkCommand : UpdateViewCmd<TestCaseVerifyUseCaseLinkViewModel>
    {
		protected override bool GetExecuteAsync(TestCaseVerifyUseCaseLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TestCaseVerifyUseCaseLinkViewModel));

                // Execute forces asynchronous execution here instead of asking GetExecuteAsync.
                UpdateViewModel(contextViewModel, executeAsync: true);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(TestCaseVerifyUseCaseLinkViewModel contextViewModel, bool executeAsync)
        {
            // The rerouting must happen before the update, so the query result reflects the new
            // route.
            contextViewModel.ReRouteLink();
			
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
        }
    }
}
