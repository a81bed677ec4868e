/*
 * Loads the list of importable projects from cloud storage and imports the selected one into a new
 * project. The refresh command queries the available projects for the dialog's
 * ProjectKindToImport, either inline or on a background task, and hands the result to
 * CreateMenuViewImportProjectTemplateFromCloudStorageCommand.RefreshAvailableTemplates. The import
 * command downloads the selected template's Template.sxmi into a fresh temp folder and uploads it
 * to a server temp path inside one read-write conversation. It then runs CreateProjectFromXmi and
 * commits, or rolls back on any error. On success it opens a tutorial project, if that is the kind
 * imported, and pins the new project to the user board, both dispatched to the view service.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ImportProjectFromCloudStorageDialogRefreshAvailableProjectsCommand : ViewModelCommand<ImportProjectFromCloudStorageDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(ImportProjectFromCloudStorageDialogModel contextViewModel, object contextView)
        {
            // Runs synchronously on the caller's thread, unlike BeginExecute, which moves the
            // query off that thread.
            var availableProjects = QueryAvailableProjects(contextViewModel);
            CreateMenuViewImportProjectTemplateFromCloudStorageCommand.RefreshAvailableTemplates(contextViewModel, availableProjects);
        }

        private IEnumerable<AvailableProjectFromCloudStorageViewModel> QueryAvailableProjects(ImportProjectFromCloudStorageDialogModel contextViewModel)
        {
            // The kind filter comes from the dialog, so switching ProjectKindToImport and
            // refreshing yields a different list.
            return CreateMenuViewImportProjectTemplateFromCloudStorageCommand.QueryAvailableProjects(contextViewModel.ProjectKindToImport, "");
        }

        /// <summary>
        /// Sets IsWorking for the duration, runs the query on a pool thread, and applies the result
        /// in a continuation bound to the synchronization context captured when this method is
        /// called, so the dialog is updated on that context.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() => QueryAvailableProjects((ImportProjectFromCloudStorageDialogModel)contextViewModel));
            task.ContinueWith(
                resultTask =>
                {
                    // A faulted query reports each inner exception separately and leaves the
                    // current list untouched.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    else
                    {
                        // The pattern match re-types the model for the shared refresh helper; for
                        // another model type the result is dropped silently.
                        if (contextViewModel is ImportProjectFromCloudStorageDialogModel callingContextViewModel)
                        {
                            CreateMenuViewImportProjectTemplateFromCloudStorageCommand.RefreshAvailableTemplates(callingContextViewModel, resultTask.Result);
                        }
                    }

                    // Cleared on both the fault and success paths, so the working state cannot
                    // stick after one run.
                    IsWorking = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ImportProjectFromCloudStorageDialogImportCommand : ExecuteCmd<ImportProjectFromCloudStorageDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Together with ModelServiceId, names the server operation that CreateProject invokes with
        /// the uploaded template.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";
        protected override string OperationId => "CreateProjectFromXmi";

        protected override List<ViewModel> GetViewModelsToRefresh(ImportProjectFromCloudStorageDialogModel contextViewModel)
        {
            // Only the dialog model itself is refreshed after the operation, which carries the
            // status flags and message set during the import.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ImportProjectFromCloudStorageDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ImportProjectFromCloudStorageDialogModel contextViewModel, object contextView)
        {
            // ProcessTemplateImport reports its own failures on the dialog and returns null, so a
            // null here ends the command without opening or pinning anything.
            var importedProject = ProcessTemplateImport(contextViewModel);

            if (importedProject is null)
            {
                return;
            }

            if (contextViewModel.ProjectKindToImport == ProjectKind.Tutorial)
            {
                // Opening the tutorial is queued on the view dispatcher and does not block the
                // pinning that follows.
                OpenTutorial(contextView, importedProject);
            }

            PinNewProjectToUserBoard(importedProject);
        }

        public ViewModel ProcessTemplateImport(ImportProjectFromCloudStorageDialogModel contextViewModel)
        {
            // Both outcome flags are reset first so a previous run's result does not show while
            // this one is in progress.
            contextViewModel.OperationFailed = false;
            contextViewModel.OperationSucceeded = false;
            contextViewModel.IsCreationInProgress = true;
            // With no template selected there is nothing to download; the progress flag is cleared
            // again and null is returned.
            if (contextViewModel.SelectedTemplateFromCloudStorage is null)
            {
                contextViewModel.IsCreationInProgress = false;
                return null;
            }

            //folder has to exist to store the temp langsys files
            string tempDir = Path.Combine(Path.GetTempPath(), $"Template_{contextViewModel.SelectedTemplateFromCloudStorage.Name}_{Guid.NewGuid().ToString("N")}");
            // The folder name includes a new GUID in "N" format (32 hex digits, no hyphens), so
            // each import gets its own folder, e.g. Template_Demo_ followed by the digits.
            // Creating it sits outside the try block, so an error here reaches the caller instead
            // of setting OperationFailed.
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);                
            }

            // The upload and the project creation share this conversation, so a single commit or
            // rollback covers both.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            ViewModel importedProject = null;

            try
            {
                // Download and upload come first because the operation reads the template from the
                // server path they set on the selected template.
                var inputViewModels = DownloadAndPrepareTemplate(contextViewModel, tempDir, conversation);
                importedProject = CreateProject(contextViewModel, conversation, inputViewModels);
            }
            catch (Exception ex)
            {
                //discard all changes to prevent the storing of subproject and maybe a not transfered XMI file.
                ViewModelService.Rollback(conversation);
                // The raw message is logged, and a localized form of the same message is shown in
                // the dialog.
                ErrorProvider.Instance.LogError(ex.Message, ex);
                contextViewModel.OperationFailed = true;
                contextViewModel.ImportOperationStatusMessage = (string)LocalizationManager.Instance.Localize(ex.Message, false, true, false);
                contextViewModel.IsCreationInProgress = false;
                // Null signals failure to Execute; the dialog already holds the failed state and
                // message.
                return null;
            }
            
            contextViewModel.IsCreationInProgress = false;
            return importedProject;
        }

        private ViewModel CreateProject(ImportProjectFromCloudStorageDialogModel contextViewModel, ConversationData conversation, List<ViewModel> inputViewModels)
        {
            // The selected template, now carrying XMIFilePathOnServer, is the single input view
            // model; the result is the created project's view model.
            var importedProject = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                contextViewModel, inputViewModels, Enumerable.Empty<ViewModel>(), false, conversation);
            // A commit failure throws into ProcessTemplateImport, which rolls back the
            // conversation and marks the dialog as failed.
            ViewModelService.Commit(conversation);

            contextViewModel.OperationSucceeded = true;
            contextViewModel.ImportOperationStatusMessage = LocalizationService.Localize("ImportTemplateFromCloudDialog_ImportStatusMessage_Succeeded");
            return importedProject;
        }

        private static List<ViewModel> DownloadAndPrepareTemplate(ImportProjectFromCloudStorageDialogModel contextViewModel, string path, ConversationData conversation)
        {
            // The local copy is named after the template, e.g. Demo.sxmi for a template named
            // Demo, inside the per-import temp folder.
            var importFilePath = Path.Combine(path, $"{contextViewModel.SelectedTemplateFromCloudStorage.Name}.sxmi");

            using (var client = new WebClient())
            {
                // The remote file is always Template.sxmi directly under the template's BaseUrl;
                // download errors propagate to the caller's catch.
                client.DownloadFile($"{contextViewModel.SelectedTemplateFromCloudStorage.BaseUrl}/Template.sxmi", importFilePath);
            }

            // A separate path is obtained for the server side because the local temp file is only
            // visible to this process.
            var serverImportFilePath = TempFileService.GetTempFilePath();

            using (var readFileStream = new FileStream(importFilePath, FileMode.Open, FileAccess.Read))
            {
                // The local file is streamed to the server within the conversation, so a later
                // rollback also discards this upload.
                ViewModelService.PutLargeData(readFileStream, serverImportFilePath, conversation);
            }

            // This property is how the CreateProjectFromXmi operation receives the location of the
            // uploaded file.
            contextViewModel.SelectedTemplateFromCloudStorage.XMIFilePathOnServer = serverImportFilePath;

            return new List<ViewModel>() { contextViewModel.SelectedTemplateFromCloudStorage };
        }

        private static void OpenTutorial(object contextView, ViewModel importedProject)
        {
            // Without an entity id there is no workspace to open, so nothing is dispatched.
            if (importedProject != null && importedProject.EntityId != null)
            {
                ViewModelService.ViewService.AsyncDispatch(new Action(() =>
                {
                    try
                    {
                        // The workspace is opened before the dialog is closed; if opening throws,
                        // the close is skipped and the dialog stays open while the error is
                        // logged.
                        WorkspaceService.OpenProjectWorkspace(importedProject.EntityId);
                        ViewModelService.ViewService.CloseView(contextView);
                    }
                    catch (Exception ex)
                    {
                        ErrorProvider.Instance.LogError("Failed to open new Tutorial", ex);
                    }
                }));
            }
        }

        public void PinNewProjectToUserBoard(ViewModel importedProject)
        {
            // The board is reloaded even when there is no entity id to pin, so the user board view
            // is refreshed on every successful import.
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                if (importedProject?.EntityId != null)
                {
                    UserBoardTileService.TryToPinNewProjectToUserBoard(importedProject.EntityId);
                }

                BackstageService.LoadUserBoard();
            }));
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The whole Execute, including the download and upload, runs on a pool thread; its UI
            // side effects go through AsyncDispatch.
            var task = Task.Factory.StartNew(() => Execute((ImportProjectFromCloudStorageDialogModel)contextViewModel, contextView));
            task.ContinueWith(
                resultTask =>
                {
                    // Import errors are already handled inside ProcessTemplateImport, so this path
                    // only sees exceptions thrown outside it, for example from temp folder
                    // creation or the dispatch calls.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (var exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    // This continuation is scheduled without an explicit scheduler, so IsWorking
                    // is reset on whatever thread the default scheduler picks.
                    IsWorking = false;
                }
            );
        }
    }
}
