/*
 * Opens, in its associated program, a local copy of the document that the Word import service
 * keeps on the server. The command is enabled whenever ServerFilePath is set. Execute reuses the
 * local copy if one exists and downloads it otherwise, then tries to open it. On failure it
 * downloads a fresh copy and tries once more; if that also fails, it deletes the copy, clears the
 * path and rethrows. Downloads run inside a read-write conversation that is committed on success
 * and rolled back on failure. BeginExecute runs Execute on a background task and reports its
 * errors.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Constants = Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ImportRequirementsFromWordImportsViewOpenColoredDocumentCommand : ViewModelCommand<ImportRequirementsFromWordImportsViewModel>, IAsyncViewModelCommand
    {
        public override bool CanExecute(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            return !string.IsNullOrEmpty(contextViewModel.ServerFilePath);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var execution = Task.Factory.StartNew(() => Execute((ImportRequirementsFromWordImportsViewModel)contextViewModel, contextView));
            // Runs whatever the task's outcome, reporting each inner exception and always
            // resetting IsWorking.
            execution.ContinueWith(a =>
            {
                if (execution.IsFaulted && execution.Exception != null)
                {
                    foreach (var exception in execution.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }

        public override void Execute(ImportRequirementsFromWordImportsViewModel contextViewModel, object contextView)
        {
            // The dialog model is not used below; the parent check makes the command refuse to run
            // outside the Word import dialog.
            if (!(contextViewModel.ParentViewModel is ImportRequirementsFromWordDialogModel))
            {
                throw new ArgumentException("ParentViewModel is not ImportRequirementsFromWordDialogModel");
            }

            // A copy downloaded earlier is reused; only a missing path triggers a download.
            if (string.IsNullOrEmpty(contextViewModel.ClientFilePath))
            {
                TryGetServerFile(contextViewModel);
            }

            try
            {
                OpenWordDocument(contextViewModel.ClientFilePath);
            }
            catch (Exception ex)
            {
                // The first failure is only logged; TryGetServerFile replaces a possibly stale or
                // locked copy before the single retry.
                ErrorProvider.Instance.LogError("Word document failed to open, retry with new file from server", ex);
                try
                {
                    TryGetServerFile(contextViewModel);
                    OpenWordDocument(contextViewModel.ClientFilePath);
                }
                catch
                {
                    // The copy is deleted without throwing, so a second cleanup error cannot hide
                    // the exception rethrown below.
                    if (!string.IsNullOrEmpty(contextViewModel.ClientFilePath))
                    {
                        ClearFile(contextViewModel.ClientFilePath, false);
                        contextViewModel.ClientFilePath = null;
                    }
                    ErrorProvider.Instance.LogError("Word document failed to open", ex);
                    // The exception rethrown is the one from the first attempt, not the one from
                    // the retry.
                    throw ex;
                }
            }
        }

        private static void TryGetServerFile(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            // ClearFile throws here if the old copy cannot be removed, so no download is attempted
            // over a locked file.
            if (!string.IsNullOrEmpty(contextViewModel.ClientFilePath))
            {
                ClearFile(contextViewModel.ClientFilePath, true);
                contextViewModel.ClientFilePath = null;
            }

            // The download runs in its own read-write conversation, committed only after the file
            // has been fully written.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                // ClientFilePath is assigned only when GetServerFile returns, so in the catch it
                // is non-null only when the commit failed.
                contextViewModel.ClientFilePath = GetServerFile(contextViewModel, conversation);
                ViewModelService.CommitConversation(conversation);
            }
            catch
            {
                ViewModelService.RollbackConversation(conversation);
                // In that case the downloaded file is removed too, so no copy remains without a
                // committed conversation.
                if (!string.IsNullOrEmpty(contextViewModel.ClientFilePath))
                {
                    ClearFile(contextViewModel.ClientFilePath, true);
                }
                contextViewModel.ClientFilePath = null;
                throw;
            }
        }

        private static string GetServerFile(ImportRequirementsFromWordImportsViewModel contextViewModel, ConversationData conversation)
        {
            // Copies go to a temporary folder keyed by the session's context entity id and the
            // import view's entity id, so different entities do not share files.
            var clientFileFolderPath = Constants.PATH.GetTmpDocDirectory(((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId.Id, contextViewModel.EntityId.Id);

            if (!Directory.Exists(clientFileFolderPath))
            {
                Directory.CreateDirectory(clientFileFolderPath);
            }

            // GetFileName gives "spec.docx" for a server path ending in "\imports\spec.docx", but
            // an empty string for one ending in a separator, which is rejected below.
            var clientFileName = Path.GetFileName(contextViewModel.ServerFilePath);
            if (string.IsNullOrEmpty(clientFileName))
            {
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_InvalidServerFilePath");
            }
            var clientFilePath = Path.Combine(clientFileFolderPath, clientFileName);
            // Any existing file with the same name is removed first, throwing a localized error if
            // it cannot be deleted.
            ClearFile(clientFilePath, true);
            // The stream is disposed before the path is returned, so the file is closed before the
            // document program opens it.
            using (var clientFileStream = new FileStream(clientFilePath, FileMode.Create, FileAccess.Write))
            {
                ViewModelService.GetLargeData(clientFileStream, contextViewModel.ServerFilePath, conversation);
            }
            return clientFilePath;
        }

        private static void ClearFile(string path, bool throwException = true)
        {
            // An empty path also raises ArgumentNullException, so callers check for null or empty
            // before calling.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError("File could not be cleared", ex);
                // With throwException false, a failed delete is only logged, which the cleanup
                // paths in Execute rely on.
                if (throwException)
                {
                    throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_FileNotCleared");
                }
            }
        }

        private static void OpenWordDocument(string filePath)
        {
            try
            {
                // The document path itself is started, so the program associated with the file
                // type opens it. Start returns false when a running instance takes the document,
                // so only exceptions are treated as failure and reported with a localized key.
                var process = new Process
                {
                    StartInfo = { FileName = filePath }
                };

                // Start Word process
                process.Start();
            }
            catch (Exception ex)
            {
                // Every start failure becomes the same localized error, while the original
                // exception is kept in the log.
                ErrorProvider.Instance.LogError("Word could not be started", ex);
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_WordProcessNotStarted");
            }

        }
    }
}
