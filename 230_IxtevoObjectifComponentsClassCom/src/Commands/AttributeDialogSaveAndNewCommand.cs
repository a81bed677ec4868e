using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Action for Save&New button on a dialog that saves the dialog, and init a new dialog for inserting an entity of similar kind.
	/// </summary>
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class AttributeDialogSaveAndNewCommand : ViewModelCommand<AttributeDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming

		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		/// <summary>
		/// ModelServiceId and OperationId are not read anywhere in this class; the save and re-init
		/// go through ExecuteSaveAndNewAction instead.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(AttributeDialogModel contextViewModel, object contextView)
		{
			// Save the dialog and set up a new dialog model
			AttributeDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);

			// Figure out the window showing the dialog, and change the data context on it
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			// Focus is moved only after the window's data context has been swapped, so it lands on
			// the new dialog's first field.
			WpfViewService.PaneService.FocusFirstElement(newDialogModel);

			// Gets rid of the oldDialog model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>
		/// Saves the dialog and sets up a new dialog model for inserting an entity of similar kind.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The dialog model used for the new dialog.</returns>
		public AttributeDialogModel SaveDialogAndInitNew(AttributeDialogModel contextViewModel)
		{
			// The second type argument names the entity view model that is saved before the fresh
			// dialog model is built.
			return contextViewModel.ExecuteSaveAndNewAction<AttributeDialogModel, AttributeViewModel>();
		}

		/// <summary>
		/// Begins the execute on execution queue.
		/// </summary>
		/// <param name="contextViewModel">The context view model, root view model that triggered the command.</param>
		/// <param name="contextView">The context view object.</param>
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			// IsWorking stays true from here until the continuation runs, whether Execute succeeds
			// or faults.
			IsWorking = true;

			// Execute runs on a pool thread, so any UI work it needs must go through the pane
			// service calls it makes.
			Task beginExecute = Task.Factory.StartNew(() => Execute((AttributeDialogModel)contextViewModel, contextView));

			// The continuation runs for every outcome, not only for faults, because it is the one
			// place that clears IsWorking.
			beginExecute.ContinueWith(
				(a) =>
				{
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							// Each inner exception of the AggregateException is reported on its
							// own, so several failures show as several errors.
							ErrorProvider.Instance.AddError(exception);
						}
					}

					IsWorking = false;
				});
		}
	}
}
