using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	/// <summary>
	/// RefreshViewModel/InsertViewModel from a ViewModel to another ViewModel
	/// </summary>
	/// <typeparam name="TContextViewModel"></typeparam>
	/// <typeparam name="TNextViewModel"></typeparam>
	[CommandRequiredAccessRight(AccessKind.Write)]
	public abstract class UpdateViewAndProceedCmd<TContextViewModel, TNextViewModel> : ViewModelCommand<TContextViewModel>
		where TContextViewModel : ViewModel
		where TNextViewModel : ViewModel, new()
	{
		/// <summary>
		/// Manually Override that
		/// </summary>
		protected virtual int NextViewModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Manually Override
		/// </summary>
		/// <remarks>
		/// 1) Return false if you want to wait for completion. Return true if you want queue in async task.
		/// 2) If you are sure you will update the interface with model, queue it, otherwise auto update is useless.
		/// 3) NEVER queue up if you modify the RiaModel by direct assignment.
		/// 4) Example: Deferred to the completion of bulk delete operation before updating the interface.
		/// </remarks>
		protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel) { return ViewModelService.ExecuteAsyncByDefault; }

		public override bool CanExecute(TContextViewModel contextViewModel) { return contextViewModel != null; }

		public override void Execute(TContextViewModel contextViewModel, object contextView)
		{
			// The context view model is updated before the next view model is queried, so the
			// query sees the refreshed state; with an async update the query may run before the
			// update completes.
			UpdateViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
			TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
			ShowViewToProceed(viewModelToProceed);
		}

		public virtual void UpdateViewModel(TContextViewModel contextViewModel, bool executeAsync)
		{
			//Refresh context view model to pick up latest changes from other microClients or users
			//session state may change during model updating
			ViewModelService.UpdateViewModel(contextViewModel, executeAsync: executeAsync);
		}

		/// <summary>
		/// Override to
		///		QueryViewModel
		///		Prepare action if necessary
		/// </summary>
		public virtual TNextViewModel QueryViewModelToProceed(TContextViewModel contextViewModel) { return ViewModelService.QueryViewModel<TNextViewModel>(contextViewModel, NextViewModelQueryDepth); }

		/// <summary>
		/// Override to
		///		Set view of ViewModel to proceed (to be shown)
		///		Show that view
		/// </summary>
		protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
		{
			// A null next view model means there is nothing to proceed to; the command ends
			// without showing anything.
			if (viewModelToProceed == null) { return; }
			// Show is called only after the update step, so the shown view reflects the update
			// request already issued.
			ViewModelService.ViewService.Show(viewModelToProceed);
		}
	}
}
