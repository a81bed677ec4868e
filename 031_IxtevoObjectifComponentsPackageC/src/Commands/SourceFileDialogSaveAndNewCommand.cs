/*
 * Saves the current source file dialog and swaps in a fresh one in the same window. BeginExecute
 * runs Execute on a background task and raises IsWorking around it. Execute inserts through a
 * dialog-service operation, copies static data into the new dialog, rebinds the window and focuses
 * it, then discards the old dialog.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using System;
	using System.Threading.Tasks;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(700)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class SourceFileDialogSaveAndNewCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<SourceFileDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		/// <summary>
		/// The service and operation names are used together by ExecuteOperation to insert the
		/// current dialog and initialise the next one.
		/// </summary>
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";

		public override void Execute(SourceFileDialogModel contextViewModel, object contextView)
		{
			// The current dialog is passed as both context and input, with an empty list of extra
			// view models; the operation's result is the new dialog.
			SourceFileDialogModel viewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new System.Collections.Generic.List<ViewModel>(), false, null) as SourceFileDialogModel;
			// Static data is copied into the new dialog before the window switches to it.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, viewModel);
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, viewModel);
			WpfViewService.PaneService.FocusFirstElement(viewModel);
			// The old dialog leaves the factory last, after the window already shows its
			// replacement.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			base.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(() =>
			{
				Execute((SourceFileDialogModel)(object)contextViewModel, contextView);
			});
			// The continuation runs on success or failure, reports every inner exception of a
			// faulted task to ErrorProvider, and always clears IsWorking.
			beginExecute.ContinueWith(c =>
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (Exception e in beginExecute.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(e);
					}
				}
				base.IsWorking = false;
			});
		}
	}
}
