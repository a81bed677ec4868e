/*
 * Creates a file product from the dialog and, on success, swaps the open window to a fresh dialog
 * for the same owner so another file can be created. The result callback and the static dialog
 * data carry over to the new dialog. The created file is added to the access history, and the old
 * instance is removed from the view-model factory. BeginExecute runs Execute on a background task
 * and reports a faulted task's exceptions.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Saves File-ViewModel and creates a new ViewModel
	/// </summary>
	[CommandPosition(2400)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent] // Because Create-File-Dialog should be an independent process, so it can be open separately and async.
	public class FileProductDialogViewSaveAndNewCommand
		: ViewModelCommand<FileProductDialogViewModel>, IAsyncViewModelCommand
	{
		/// <inheritdoc />
		public override void Execute(FileProductDialogViewModel contextViewModel, object contextView)
		{
			if (contextViewModel.IsReadOnly)
			{
				return;
			}

			try
			{
				// When creation reports failure, nothing changes and the same dialog stays open
				// with its data.
				if (CreateFileService.CreateFileProduct(contextViewModel.ParentViewModel, contextViewModel, out var fileProduct))
				{
					contextViewModel.ProcessResultAction?.Invoke(fileProduct);

					var newDialogViewModel = ViewModelService.InitViewModel<FileProductDialogViewModel>(contextViewModel.OwnerEntityId);
					// The callback is handed on so that files created from the next dialog reach
					// the same consumer.
					newDialogViewModel.ProcessResultAction = contextViewModel.ProcessResultAction;

					if (fileProduct != null)
					{
						ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Created, fileProduct);
					}

					DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogViewModel);

					WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);

					ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
				}
			}
			catch (Exception ex)
			{
				// Creation errors are caught and shown as an output message, so they never reach
				// the fault handler in BeginExecute.
				OutputProvider.Instance.AddMessage(
					RiaFramework.RiaServiceInterface.MessageType.Error,
					LocalizationService.BuildMessage("CreateFileService_CreateFileProduct_Failure", ex.Message));
			}
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = Task.Factory.StartNew(() => Execute((FileProductDialogViewModel)contextViewModel, contextView));

			task.ContinueWith((c) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var ex in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(ex);
					}
				}
				IsWorking = false;
			});
		}
	}
}
