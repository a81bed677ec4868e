/*
 * Downloads one historic revision of a file product to a local path the user picks. Execute shows
 * a get-file dialog queried for the parent file product, then runs the download in a read-only
 * product conversation. That conversation is committed when the download goes through and rolled
 * back when the user cancels or an exception occurs. The dialog view model is removed from the
 * factory whether or not the dialog is confirmed. BeginExecute runs Execute on a background task,
 * sets IsWorking meanwhile and reports a faulted task's inner exceptions.
 */
using System;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Downloads the FileProduct revision to local storage.
	/// </summary>
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class FileProductHistoryEntryViewGetFileCommand
		: ViewModelCommand<FileProductHistoryEntryViewModel>, IAsyncViewModelCommand
	{
		/// <inheritdoc />
		public override void Execute(FileProductHistoryEntryViewModel contextViewModel, object contextView)
		{
			// Open As-is file save as dialog
			var saveAsDialog = ViewModelService.QueryViewModel<GetFileProductDialogViewModel>(
				contextViewModel.ParentViewModel.EntityId,
				(int)GetFileProductMode.Get);

			// Configured as a plain get rather than a check-out, using the working-folder
			// settings.
			saveAsDialog.UseWorkingFolders = true;
			saveAsDialog.IsCheckOutDialog = false;

		    if (ViewModelService.ViewService.ShowDialog(saveAsDialog, contextView))
		    {
		        ViewModelFactory.RemoveViewModelInstanceFromFactory(saveAsDialog);

		        ConversationData conversationData = null;
		        try
		        {
		            conversationData = Services.ProductConversationService.StartProductConversation(ConversationMode.ReadOnly);

		            // A null conversation here makes the method throw. The catch has nothing to
		            // roll back, so the exception goes straight on to BeginExecute's error
		            // reporting.
		            if (conversationData == null)
		            {
		                throw new NotSupportedException(
		                    LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
		            }

		            // Conflict handling is built once and then passed into the download call.
		            var overrideWithLastVersion =
		                Services.DownloadService.CreateConflictDialogForGettingLastVersion(false, false);

		            Services.DownloadService.DownloadFileRevision(
		                contextViewModel, 
		                saveAsDialog.LocalPath,
		                conversationData,
		                overrideWithLastVersion,
		                out var isCanceled);

		            // A cancel inside the download rolls the conversation back instead of
		            // committing it.
		            if (!isCanceled)
		            {
		                Services.ProductConversationService.CommitProductConversation(conversationData);
		            }
		            else
		            {
		                Services.ProductConversationService.RollbackProductConversation(conversationData);
		            }
		        }
		        catch (Exception)
		        {
		            if (conversationData != null)
		            {
		                Services.ProductConversationService.RollbackProductConversation(conversationData);
		            }
		            throw;
		        }
		        ViewModelFactory.RemoveViewModelInstanceFromFactory(saveAsDialog);
            }
		    else
		    {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(saveAsDialog);
            }
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = Task.Factory.StartNew(() =>
				                                Execute((FileProductHistoryEntryViewModel)contextViewModel, contextView));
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
