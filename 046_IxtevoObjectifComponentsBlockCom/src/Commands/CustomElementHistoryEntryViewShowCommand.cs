/*
 * Opens a history entry as a read-only custom element dialog. QueryViewModelToProceed builds the
 * dialog model from the entry and marks it read-only, and ShowView shows it as a dialog. When the
 * dialog closes, the callback removes the model from the view model factory, whatever the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for showing the CustomElementHistoryEntryView in read only mode
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	[CommandPosition(200)]
	public class CustomElementHistoryEntryViewShowCommand : ProceedToNextViewCmd<CustomElementHistoryEntryViewModel, CustomElementDialogModel>
	{
		public override CustomElementDialogModel QueryViewModelToProceed(CustomElementHistoryEntryViewModel contextViewModel)
		{
			var viewModel = ViewModelService.QueryViewModel<CustomElementDialogModel>(contextViewModel);
			// Read-only is set before the model is returned, so the dialog opens with editing
			// already disabled.
			viewModel.IsReadOnly = true;
			return viewModel;
		}

		protected override void ShowView(CustomElementDialogModel viewModelToShow)
		{
			ViewModelService.ViewService.ShowDialog(viewModelToShow , null, null, result => this.DialogCallbackhandler(result, viewModelToShow));
		}

		private void DialogCallbackhandler(DialogResult dialogResult, ViewModel viewModelToShow)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
		}
	}
}
