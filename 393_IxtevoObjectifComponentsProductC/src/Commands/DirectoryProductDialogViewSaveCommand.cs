/*
 * Saves a directory-product dialog and closes its view, optionally first pushing a changed working
 * folder down to the directory's existing children. When the directory already exists, has
 * children and its working-folder settings changed, the user is asked. On Yes, the working-folder
 * service runs inside a read-only product conversation that is committed before the directory
 * itself is saved. Cancel stops before any save, and No saves without touching the children.
 * BeginExecute runs Execute on a background task, sets IsWorking meanwhile and reports each inner
 * exception of a faulted task to the error provider.
 */
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Saves Directory-ViewModel and closes the View
	/// </summary>
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Create | AccessKind.Write)]
	public class DirectoryProductDialogViewSaveCommand
		: ViewModelCommand<DirectoryProductDialogViewModel>, IAsyncViewModelCommand
	{
		/// <summary>
		/// Service and operation identifiers passed to ViewModelService.ExecuteOperation to apply a
		/// working-folder path to the directory's descendants.
		/// </summary>
		private const string WorkingFolderServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.WorkingFolderService";
		private const string SetWorkingFolderPathOperationId = "SetWorkingFolderPath";

		/// <inheritdoc />
		public override void Execute(DirectoryProductDialogViewModel contextViewModel, object contextView)
		{
			// Declared outside the try so the catch can roll back a conversation started before a
			// failure; it stays null when the children are not adjusted.
			ConversationData conversationData = null;
			try
			{
				// Invoke Set-Current-Working-Folder
				if (contextViewModel.EntityId != null &&
					contextViewModel.GetAllChildren().Count() > 0 &&
					AreWorkingFoldersChanged(contextViewModel))
				{
					// Ensure new default working folder path is calculated before saved
					contextViewModel.DefaultWorkingFolderPath = contextViewModel.CalculatedDefaultWorkingFolderPath;

					// Yes adjusts the children and then saves, No only saves, and Cancel returns
					// without saving or closing the view.
					var query = ViewModelService.ViewService.ConfirmOrCancel(
						LocalizationService.Localize("DirectoryProductDialog_WorkingFolder_ConfirmQuestion_AdjustChildren"),
						LocalizationService.Localize("DirectoryProductDialog_WorkingFolder_ConfirmCaption_AdjustChildren"));

					if (query == DialogResult.Yes)
					{
						conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadOnly);

						var setWorkingFolderPathViewModel = new QuerySetWorkingFolderPathViewModel();
						setWorkingFolderPathViewModel.InitNew(contextViewModel.EntityId);
						// A relative setting propagates the default working folder assigned just
						// above; an absolute one propagates the user's own path.
						setWorkingFolderPathViewModel.FilePath = contextViewModel.IsRelativeWorkingFolderPath ?
							contextViewModel.DefaultWorkingFolderPath : contextViewModel.CurrentUserWorkingFolderPath;
						setWorkingFolderPathViewModel.Recursive = true;
						setWorkingFolderPathViewModel.IncludeParentDirectory = false;

						ViewModelService.ExecuteOperation(
							WorkingFolderServiceId,
							SetWorkingFolderPathOperationId,
							contextViewModel,
							setWorkingFolderPathViewModel,
							new ViewModel[] { },
							false,
							conversationData);

						ProductConversationService.CommitProductConversation(conversationData);
					}
					else if(query == DialogResult.Cancel)
					{
						return; // Aborts saving!
					}   
				}

				// Reached after Yes or No, or when no adjustment was needed.
				contextViewModel.ExecuteSaveAction<DirectoryProductDialogViewModel, DirectoryProductViewModel>(false);

				contextViewModel.IsDirty = false;

				IsWorking = false;

				ViewModelService.ViewService.CloseView(contextView);
			}
			catch (System.Exception)
			{
				// The exception is rethrown after the rollback so BeginExecute's continuation can
				// report it.
				if (conversationData != null)
				{
					ProductConversationService.RollbackProductConversation(conversationData);
				}
				throw;
			}
		}

		/// <summary>
		/// Decides whether the children question is asked at all. When the default and user paths
		/// differ, a change of either the relative flag or the user path counts. When the paths are
		/// equal, a changed user path counts only if the relative flag also changed or the folder
		/// is absolute. Example: equal paths, an unchanged relative flag and a changed user path
		/// give false.
		/// </summary>
		private bool AreWorkingFoldersChanged(DirectoryProductDialogViewModel contextViewModel)
		{
			var pathChanged = contextViewModel.DefaultWorkingFolderPath != contextViewModel.CurrentUserWorkingFolderPath;
			var ctrlChanged = contextViewModel.InitialIsRelativeWorkingFolderPath != contextViewModel.IsRelativeWorkingFolderPath;
			var defChanged = contextViewModel.InitialCurrentUserWorkingFolderPath != contextViewModel.CurrentUserWorkingFolderPath;

			if (pathChanged)
			{
				return ctrlChanged || defChanged;
			}
			// else
			return (ctrlChanged || !contextViewModel.IsRelativeWorkingFolderPath) && defChanged;
		}

		/// <summary>
		/// Gets the name of the owner collection.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		public string GetOwnerCollectionName(ViewModel contextViewModel)
		{
			return contextViewModel?.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel"
				? nameof(DirectoryProductViewModel.SubDirectoryProducts)
				: nameof(DirectoryProductDialogViewModel.AdditionalChildren);
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = Task.Factory.StartNew(() => Execute((DirectoryProductDialogViewModel)contextViewModel, contextView));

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
