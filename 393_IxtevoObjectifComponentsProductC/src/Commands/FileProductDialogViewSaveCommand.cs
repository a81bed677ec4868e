using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Saves File-ViewModel and closes the View.
	/// </summary>
	[CommandPosition(2500)]
	[CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
	[IsSessionContextIndependent] // Because Create-File-Dialog should be an independent process, so it can be open separately and async.
	public class FileProductDialogViewSaveCommand
		: ViewModelCommand<FileProductDialogViewModel>, IAsyncViewModelCommand
	{
		/// <inheritdoc />
		public override void Execute(FileProductDialogViewModel contextViewModel, object contextView)
		{
			// A read-only dialog neither saves nor closes.
			if (contextViewModel.IsReadOnly)
			{
				return;
			}

			// It's only necessary to remove the instance from the session view model factory
			// because sometimes the session context doesn't change and so an incorrect instance of this view model can be used later.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

			// A missing EntityId means a new file that must be created; otherwise the existing
			// entity is updated.
			if (contextViewModel.EntityId == null)
			{
				if (CreateFileService.CreateFileProduct(contextViewModel.ParentViewModel, contextViewModel, out var fileProduct))
				{
					contextViewModel.ProcessResultAction?.Invoke(fileProduct);

					if (fileProduct != null)
					{
						ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Created, fileProduct);
					}

					contextViewModel.IsDirty = false;

					// IsWorking is cleared before CloseView. The continuation in BeginExecute
					// clears it again.
					IsWorking = false;

					// If creation fails, the view stays open and IsDirty is left unchanged.
					ViewModelService.ViewService.CloseView(contextView);
				}
			}
			else
			{
				ViewModelService.UpdateViewModel(contextViewModel);

				contextViewModel.IsDirty = false;

				IsWorking = false;

				ViewModelService.ViewService.CloseView(contextView);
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
