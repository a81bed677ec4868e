/*
 * Recomputes the route of a test case control link and sends the rerouted link for update, showing
 * a wait cursor meanwhile.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;

[CommandPosition(2900)]
public class TestCaseControlLinkViewRearrangeLinkCommand : UpdateViewCmd<TestCaseControlLinkViewModel>
{
	     
	#region Generated HandleShortcut methods
	
	protected override bool GetExecuteAsync(TestCaseControlLinkViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}
	#endregion
	
	#region Execute methods.

	public override void Execute( TestCaseControlLinkViewModel contextViewModel, object contextView)
	{
		// The finally block resets the cursor even when rerouting or the update throws.
		try
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(TestCaseControlLinkViewModel));
			// This call always passes true for asynchronous execution.
			UpdateViewModel(contextViewModel, true);
		}
		finally
		{    
			ViewModelService.CursorService.ResetOverrideCursor() ;
		}		
	}
	#endregion
	
	#region UpdateViewModel methods.
	
	public override void UpdateViewModel(TestCaseControlLinkViewModel contextViewModel, bool executeAsync)
	{
		// The route is recomputed first so that the update carries the new route.
		contextViewModel.ReRouteLink(); 
		
		ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync, null);
	}

	#endregion
}
