/*
 * Writes the locally edited copy of a Word import document back to the server and then re-queries
 * the imports view from the word import service. The selection state of each import is carried
 * over by name. BeginExecute runs Execute on a background task, reports each fault to
 * ErrorProvider and keeps IsWorking true while the task runs. Execute needs the context view
 * model's parent to be the import dialog model. The steps run in a read-write conversation in this
 * order: upload, re-query, show, delete the local copy, commit. Any exception rolls the
 * conversation back and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ImportRequirementsFromWordImportsViewSaveColoredDocumentCommand : ViewModelCommand<ImportRequirementsFromWordImportsViewModel>, IAsyncViewModelCommand
    {
        protected string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.WordImportService";
        protected string OperationId => "QueryImportRequirementsFromWordImportsView";

        /// <summary>
        /// Enabled only while a local client file path exists, because SyncFileBackToServer opens
        /// that path.
        /// </summary>
        public override bool CanExecute(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            return !string.IsNullOrEmpty(contextViewModel.ClientFilePath);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            Task beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((ImportRequirementsFromWordImportsViewModel)contextViewModel, contextView);
            });
            // The continuation runs whether the task succeeded or faulted, so IsWorking is always
            // reset. Each inner exception is added as its own error instead of being rethrown to
            // the caller.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var innerException in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(innerException);
                    }
                }

                IsWorking = false;
            });
        }
        public override void Execute(ImportRequirementsFromWordImportsViewModel contextViewModel, object contextView)
        {
            ImportRequirementsFromWordDialogModel parentDialogModel = contextViewModel.ParentViewModel as ImportRequirementsFromWordDialogModel;
            // Under BeginExecute this exception surfaces through ErrorProvider, because it is
            // thrown inside the task.
            if (parentDialogModel == null)
            {
                throw new ArgumentException("ParentViewModel is not ImportRequirementsFromWordDialogModel");
            }

            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                // The upload must come first, because the server operation rebuilds the view from
                // the same file.
                SyncFileBackToServer(contextViewModel, conversation);

                // Call the server operation again
                parentDialogModel.ImportsView = QueryImportsViewModelAndMergeImports(parentDialogModel);

                parentDialogModel.ShowImportsView();

                // Clean up after the operation
                if (!string.IsNullOrEmpty(contextViewModel.ClientFilePath))
                {
                    // Passing false means a failed delete is only logged, so the commit below
                    // still happens.
                    ClearFile(contextViewModel.ClientFilePath, false);
                    // Clearing the path disables CanExecute until a new local copy is set.
                    contextViewModel.ClientFilePath = null;
                }

                ViewModelService.CommitConversation(conversation);
            }
            catch
            {
                ViewModelService.RollbackConversation(conversation);
                throw;
            }
        }

        /// <summary>
        /// An empty path throws outside the try block, so it is not logged. A file that does not
        /// exist is a no-op. When throwException is true, a delete failure is replaced by a
        /// message-key exception, and the original exception is kept only in the log.
        /// </summary>
        private static void ClearFile(string path, bool throwException = true)
        {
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
                if (throwException)
                {
                    throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_FileNotCleared");
                }
            }
        }

        /// <summary>
        /// FileMode.Open fails if the local file is gone. Any failure, whether in opening or in
        /// PutLargeData, is logged and replaced by a message-key exception. The using declaration
        /// closes the stream when the try block ends.
        /// </summary>
        private static void SyncFileBackToServer(ImportRequirementsFromWordImportsViewModel contextViewModel, ConversationData conversation)
        {
            try
            {
                using var fs = File.Open(contextViewModel.ClientFilePath, FileMode.Open);
                ViewModelService.PutLargeData(fs, contextViewModel.ServerFilePath, conversation);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError("Failed to sync file back to server", ex);
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_CouldNotWriteDocumentBackToServer");
            }
        }

        /// <summary>
        /// The old imports are copied with ToList before the server call. Each old import's
        /// IsSelected is copied onto the first new import with the same Name. New imports without a
        /// match keep the server's value, and old imports missing from the new view are dropped. If
        /// two old imports share a name, the later one's selection wins.
        /// </summary>
        private ImportRequirementsFromWordImportsViewModel QueryImportsViewModelAndMergeImports(ImportRequirementsFromWordDialogModel parentDialogModel)
        {
            var oldImportsViewModel = parentDialogModel.ImportsView;
            // Currently available imports before new call to server
            var oldAvailableImports = oldImportsViewModel != null ? oldImportsViewModel.AvailableImports.ToList() : new List<ImportRequirementsFromWordAvailableImportViewModel>();

            // Call server operation to get new view based on the same file
            // however with updated info on wether the imports are currently applied or not
            var importsViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, parentDialogModel, new[] { parentDialogModel }) as ImportRequirementsFromWordImportsViewModel;
            // The result is null when the server returns nothing or returns a different view model
            // type.
            if (importsViewModel == null)
            {
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_QueryWordImportsView");
            }

            foreach (var oldAvailableImport in oldAvailableImports)
            {
                var availableImport = importsViewModel.AvailableImports.FirstOrDefault(import => import.Name == oldAvailableImport.Name);
                if (availableImport != null)
                {
                    availableImport.IsSelected = oldAvailableImport.IsSelected;
                }
            }

            return importsViewModel;
        }
    }
}
