using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	/// <summary>
	///	RefreshViewModel a ViewModel
	/// 	RefreshViewModel an existing ViewModel from an new ViewModel (auto populate)
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UpdateViewCmd<TContextViewModel> : ViewModelCommand<TContextViewModel>
		where TContextViewModel : ViewModel
	{
		/// <summary>
		/// Override this to decide that
		/// </summary>
		/// <remarks>
		/// 1) Return false if you want to wait for completion. Return true if you want queue in async task.
		/// 2) If you are sure you will update the interface with model, queue it, otherwise auto update is useless.
		/// 3) NEVER queue up if you modify the RiaModel by direct assignment.
		/// 4) Example: Deferred to the completion of bulk delete operation before updating the interface.
		/// </remarks>
		protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel) { return ViewModelService.ExecuteAsyncByDefault; }

		/// <summary>
		/// A null context is rejected here because the update passes the context view model itself
		/// to the service.
		/// </summary>
		public override bool CanExecute(TContextViewModel contextViewModel) { return contextViewModel != null; }

		public override void Execute(TContextViewModel contextViewModel, object contextView)
		{
			// The async choice is taken per call, so an override can decide from the current
			// context view model.
			UpdateViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
		}

		/// <remarks>
		/// Refresh an existing ViewModel with an new  (auto populate)
		/// </remarks>
		/// <param name="contextViewModel"></param>
		/// <remarks>
		/// The Test Case (Hierarchy) E2ERiaViewModel_Hierarchy_MultiLevelRefresh is de facto.
		/// Among others it will 
		///		Test if a child associated could be automatically updated
		///		Test if a sibling ViewModel could be updated with others (i.e. The entities to refresh don't have complete matching hierarchical parent path)
		/// </remarks>
		public virtual void UpdateViewModel(TContextViewModel contextViewModel, bool executeAsync)
		{
			//But these trick is required to avoid direct refreshing "this"
			//Result of querying the ViewModel will be discarded.
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync: executeAsync);
		}
	}
}
