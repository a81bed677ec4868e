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
	[CommandPosition(500)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class EnumerationDialogSaveAndNewCommand : ViewModelCommand<EnumerationDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		/// <summary>
		/// This id is not read in this class; the save goes through ExecuteSaveAndNewAction.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(EnumerationDialogModel contextViewModel, object contextView)
		{
			// Save the dialog and set up a new dialog model
			EnumerationDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);

			// Figure out the window showing the dialog, and change the data context on it
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			// The data context is swapped before focus moves, so the first field of the new dialog
			// gets focus.
			WpfViewService.PaneService.FocusFirstElement(newDialogModel);

			// Gets rid of the oldDialog model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>
		/// Saves the dialog and sets up a new dialog model for inserting an entity of similar kind.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The dialog model used for the new dialog.</returns>
		public EnumerationDialogModel SaveDialogAndInitNew(EnumerationDialogModel contextViewModel)
		{
			// EnumerationViewModel is the entity view model saved before the new dialog model is
			// built.
			return contextViewModel.ExecuteSaveAndNewAction<EnumerationDialogModel, EnumerationViewModel>();
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			// Execute runs on a pool thread; the continuation below handles faults and IsWorking.
			Task beginExecute = Task.Factory.StartNew(() => Execute((EnumerationDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					// Faults are reported to ErrorProvider and never rethrown.
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// IsWorking is cleared even when Execute failed.
					IsWorking = false;
				});
		}
	}
}
