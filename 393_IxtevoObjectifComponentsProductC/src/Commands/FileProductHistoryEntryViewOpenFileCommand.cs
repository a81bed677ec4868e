/*
 * Opens a historic revision of a file product by downloading it under a random name in the
 * temporary folder and handing the returned file to the shell. The download runs in a read-only
 * product conversation, committed when it goes through and rolled back on cancel or error.
 * BeginExecute runs Execute on a background task and reports faulted-task exceptions, but Execute
 * catches every exception itself and does not rethrow.
 */
using System;
using System.IO;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Opens temporarily a local copy of the FileProduct revision for viewing or editing.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class FileProductHistoryEntryViewOpenFileCommand
		: ViewModelCommand<FileProductHistoryEntryViewModel>, IAsyncViewModelCommand
	{
		/// <inheritdoc />
		public override void Execute(FileProductHistoryEntryViewModel contextViewModel, object contextView)
		{
		    ConversationData conversationData = null;

			try
			{
				conversationData = Services.ProductConversationService.StartProductConversation(ConversationMode.ReadOnly);

				var overrideWithLastVersion =
					                   Services.DownloadService.CreateConflictDialogForOpeningFile();

				// Path.GetRandomFileName gives a new name on each call, so each open targets a
				// fresh temporary path. The returned name, not the requested path, is what gets
				// opened.
				var serverFileName = Services.DownloadService.DownloadFileRevision(
					contextViewModel, 
					Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()),
					conversationData,
					overrideWithLastVersion,
					out var isCanceled);

				if (!isCanceled)
				{
					// An empty returned name skips opening but still commits.
					if (!string.IsNullOrEmpty(serverFileName))
					{
						WpfViewService.ApplicationService.ShellExecute(serverFileName);
					}

					Services.ProductConversationService.CommitProductConversation(conversationData);
				}
				else
				{
					Services.ProductConversationService.RollbackProductConversation(conversationData);
				}
			}
		    catch (Exception)
		    {
		        // Exceptions end here after the rollback, so no error reaches BeginExecute's
		        // reporting.
		        if (conversationData != null)
		        {
		            Services.ProductConversationService.RollbackProductConversation(conversationData);
		        }
		    }
        }

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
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
