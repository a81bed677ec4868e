using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	/// <summary>
	/// RefreshViewModel/InsertViewModel with query of dialog mode
	/// </summary>
	/// <typeparam name="TContextViewModel"></typeparam>
	/// <typeparam name="TDialogModel"></typeparam>
	/// <typeparam name="TNextViewModel"></typeparam>
	[CommandRequiredAccessRight(AccessKind.Write)]
	public abstract class UpdateViewWithDialogAndProceedCmd<TContextViewModel, TDialogModel, TNextViewModel> : ViewModelCommand<TContextViewModel>
		where TContextViewModel : ViewModel
		where TDialogModel : ViewModel, new() 
		where TNextViewModel : ViewModel, new()
	{
		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int DialogModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int NextViewModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Override this to decide that
		/// </summary>
		/// <remarks>
		/// 1) Return false if you want to wait for completion. Return true if you want queue in async task.
		/// 2) If you are sure you will update the interface with model, queue it, otherwise auto update is useless.
		/// 3) NEVER queue up if you modify the RiaModel by direct assignment.
		/// 4) Example: Deferred to the completion of bulk delete operation before updating the interface.
		/// </remarks>
		protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel, TDialogModel dialogModel) { return ViewModelService.ExecuteAsyncByDefault; }

		public override bool CanExecute(TContextViewModel contextViewModel) { return contextViewModel != null; }

		public override void Execute(TContextViewModel contextViewModel, object contextView)
		{
			// A null dialog model ends the command before any dialog is shown or any update is
			// made.
			TDialogModel dialogModel = QueryDialog(contextViewModel);
			if (dialogModel == null) { return; }

			// Only an explicit true result counts as acceptance; false and null both take the
			// cancel path.
			bool? dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

			if (dialogResult == true)
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
				// The dialog model is removed from the factory and then used to update the context
				// view model, in that order.
				UpdateDialogModel(contextViewModel, dialogModel, executeAsync: executeAsync);

				// The next view model is queried after the update so it can reference the updated
				// context view model.
				TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
				ShowViewToProceed(viewModelToProceed);
			}
			else
			{
				// On cancel the dialog model is only removed from the factory; nothing is written
				// back to the context.
				OnCancelDialog(dialogModel);
			}
		}

		/// <summary>
		/// Override to 
		///		QueryViewModel(dialogEntityId) with  contextViewModel.EntityId as the id of dialogModel
		///		Setup input for dialogModel
		/// </summary>
		/// <remarks>
		/// Used for updating existing ViewModel
		/// </remarks>
		public virtual TDialogModel QueryDialog(TContextViewModel contextViewModel)
		{
			// The dialog is queried with the context view model's EntityId, so it edits the same
			// element the context shows.
			return ViewModelService.QueryViewModel<TDialogModel>(viewModelEntityId: contextViewModel.EntityId, depth: DialogModelQueryDepth);
		}

		/// <summary>
		/// Override this to 
		/// 	Remove dialog inserted into factory
		///		Decide how the contextViewModel will be populate with dialogModel by executing RefreshViewModelOnExistingReference/InsertViewModel
		/// </summary>
		public virtual void UpdateDialogModel(TContextViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
		{
			// Removing first keeps the dialog instance out of the factory before it is used as the
			// source of the update.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync: executeAsync);
		}

		/// <summary>
		/// Override to 
		///		QueryViewModel
		///		Prepare action if necessary
		/// </summary>
		/// <remarks>
		/// Policy of this method is to allow NextViewModel have a relationship reference its context view model
		/// </remarks>
		public virtual TNextViewModel QueryViewModelToProceed(TContextViewModel contextViewModel) { return ViewModelService.QueryViewModel<TNextViewModel>(contextViewModel, NextViewModelQueryDepth); }

		/// <summary>
		/// Override to
		///		Set view of ViewModel to proceed (to be shown)
		///		Show that view
		/// </summary>
		protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
		{
			if (viewModelToProceed == null) { return; }
			ViewModelService.ViewService.Show(viewModelToProceed);
		}

		/// <summary>
		/// Override to
		///		Remove InsertedDialog from ViewModelFactory
		/// </summary>
		public virtual void OnCancelDialog(TDialogModel dialogModel)
		{
			// Without this removal a cancelled dialog instance would stay registered in the
			// factory.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}
	}
}
