using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	/// <summary>
	/// Update a ViewModel with query of a dialog ViewModel
	/// </summary>
	/// <typeparam name="TContextViewModel"></typeparam>
	/// <typeparam name="TDialogModel"></typeparam>
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UpdateViewWithDialogCmd<TContextViewModel, TDialogModel> : ViewModelCommand<TContextViewModel>
		where TContextViewModel : ViewModel
		where TDialogModel : ViewModel, new()
	{
		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int DialogModelQueryDepth { get { return 0; } }

		public override string RedirectionDescriptionLocalizationKey { get { return "RedirectionDescription_UpdateElementWithDefaultDialog"; } }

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
			// QueryDialog already cleans up the dialog itself if its setup throws, so a failure
			// here leaves nothing to remove.
			TDialogModel dialogModel = QueryDialog(contextViewModel);
			if (dialogModel == null) { return; }

			// The finally block removes the dialog model from the factory whether the dialog is
			// accepted, cancelled or throws.
			try
			{
				bool? dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

				// Only an explicit true result applies the dialog; false and null are both treated
				// as cancel.
				if (dialogResult == true)
				{
					bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
					UpdateDialogModel(contextViewModel, dialogModel, executeAsync: executeAsync);
				}
				else
				{
					OnCancelDialog(dialogModel);
				}
			}
			finally
			{
				// This removal also runs after UpdateDialogModel or OnCancelDialog has removed it,
				// so removal must tolerate an instance that is already gone.
				OnDisposeDialog(dialogModel);
			}
		}

		/// <summary>
		/// Override to 
		///		QueryViewModel with Filters condition with GetInputEntityId() as ModelName
		///		Setup input for dialogModel
		/// </summary>
		/// <remarks>
		/// Used for updating existing ViewModel
		/// </remarks>
		public virtual TDialogModel QueryDialog(TContextViewModel contextViewModel)
		{
			// GetInputEntityId defaults to the context's EntityId; GetFilters defaults to an empty
			// list, so no filtering applies unless it is overridden.
			TDialogModel dialogModel = ViewModelService.QueryViewModel<TDialogModel>(viewModelEntityId: GetInputEntityId(contextViewModel), depth: DialogModelQueryDepth, filter: GetFilters());
			try
			{
				// If SetupDialog throws, the queried dialog is removed from the factory before the
				// exception is rethrown, so it is not left registered.
				SetupDialog(contextViewModel, dialogModel);
				return dialogModel;
			}
			catch
			{
				OnDisposeDialog(dialogModel);
				throw;
			}
		}

		protected virtual EntityId GetInputEntityId(TContextViewModel contextViewModel){return contextViewModel.EntityId;}

		/// <summary>
		/// Optional setup if any
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <param name="dialogModel"></param>
		protected virtual void SetupDialog(TContextViewModel contextViewModel, TDialogModel dialogModel) { }

		/// <summary>
		/// Override this to 
		/// 	Remove dialog  from factory
		///		Decide how the contextViewModel will be populate with dialogModel by executing RefreshViewModelOnExistingReference/InsertViewModel
		/// </summary>
		public virtual void UpdateDialogModel(TContextViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync: executeAsync);
		}

		/// <summary>
		/// Override to
		///		Remove DialogModel from factory
		/// </summary>
		public virtual void OnCancelDialog(TDialogModel dialogModel)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}

		/// <summary>
		/// Called after execution is finished
		/// </summary>
		public virtual void OnDisposeDialog(TDialogModel dialogModel)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}

		protected virtual IEnumerable<Filter> GetFilters()
		{
			// A new empty list is returned on each call, so a caller may change it without
			// affecting later queries.
			return new List<Filter>();
		}
	}
}
