using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Uploads the local directory and creates a new ViewModel
	/// </summary>
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[IsSessionContextIndependent] // Because Upload-Directory-Dialog should be an independent process, so it can be open separately and async.
	public class ImportDirectoryProductDialogViewSaveAndNewCommand
		: ViewModelCommand<ImportDirectoryProductDialogViewModel>, IAsyncViewModelCommand
	{
		/// <summary>
		/// Handles Upload from local files and init a new 
		/// ImportDirectoryProductDialogViewModel as a return-value.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		public ImportDirectoryProductDialogViewModel SaveDialogAndInitNew(ImportDirectoryProductDialogViewModel contextViewModel)
		{
			// The owner entity context is built from the owner entity id alone. The upload always
			// receives exactly one path, the selected local path.
			try
			{
                var ownerViewModel = new EntityContextViewModel();
		        ownerViewModel.Init(contextViewModel.OwnerEntityId, null);
                var uploaded = UploadService.UploadFromFileSystem(
		            ownerViewModel,
		            new List<string> { contextViewModel.LocalPath },
		            contextViewModel.Recursive,
		            contextViewModel.EmptyDirectories,
		            contextViewModel.CreateRootDirectory);
                if (!uploaded)
                {
                    return null;
                }
			}
			catch (Exception ex)
			{
				OutputProvider.Instance.AddMessage(
					RiaFramework.RiaServiceInterface.MessageType.Error,
					LocalizationService.BuildMessage("UploadService_UploadFromFileSystem_Failure", ex.Message));
				// Null tells Execute to keep the current dialog, so the user can retry with the
				// same settings.
				return null;
			}

			var newDialogViewModel =
				ViewModelService.InitViewModel<ImportDirectoryProductDialogViewModel>(contextViewModel.OwnerEntityId);

			// The import options are carried over so that consecutive imports repeat the same
			// choices. LocalPath is not copied and must be chosen again.
			newDialogViewModel.Recursive = contextViewModel.Recursive;
			newDialogViewModel.EmptyDirectories = contextViewModel.EmptyDirectories;
			newDialogViewModel.CreateRootDirectory = contextViewModel.CreateRootDirectory;
			newDialogViewModel.ChangeCreateRootOptionAllowed = contextViewModel.ChangeCreateRootOptionAllowed;

			return newDialogViewModel;
		}

		public override void Execute(ImportDirectoryProductDialogViewModel contextViewModel, object contextView)
		{
		    var newDialogViewModel = SaveDialogAndInitNew(contextViewModel);

		    // The upload did not complete, so the window and factory entry stay
		    // unchanged.
		    if (newDialogViewModel == null)
            {
                return;
            }

			// only change if both have the same type! that is not allways the case!
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
            // Focus moves to the new dialog before the old instance is dropped from the factory.
            WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);


			// It's only necessary to remove the instance from the session view model factory
			// because sometimes the session context doesn't change and so an incorrect instance of this view model can be used later.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = Task.Factory.StartNew(() => Execute((ImportDirectoryProductDialogViewModel)contextViewModel, contextView));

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
