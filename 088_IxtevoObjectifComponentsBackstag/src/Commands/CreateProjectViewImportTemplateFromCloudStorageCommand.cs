/*
 * Imports the project template selected from cloud storage and then starts project creation from
 * it. Execute runs the work on a BackgroundWorker. ExecuteDispatched calls
 * ExecuteTemplateDownloadFromCloud, which downloads the template to a local temp folder, uploads
 * it to a server temp path and runs CreateProjectService's CreateProjectFromXmi inside one
 * conversation. Back on the view thread, it selects the imported template and either opens
 * configuration editing or creates the project directly. The CreateProjectViewModel's
 * OperationFailed, OperationStatus and IsCreationInProgress carry the outcome to the UI.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class CreateProjectViewImportTemplateFromCloudStorageCommand : ExecuteCmd<CreateProjectViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService"; }
        }

        protected override string OperationId
        {
            get { return "CreateProjectFromXmi"; }
        }

        /// <summary>
        /// Replaced by a new worker on each Execute call.
        /// </summary>
        private BackgroundWorker? _backgroundWorker;

        protected override List<ViewModel> GetViewModelsToRefresh(CreateProjectViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(CreateProjectViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Returns right away because DoWork runs on a thread-pool thread. Any view-state change
        /// after the download therefore goes through ViewService.Dispatch in ExecuteDispatched.
        /// </summary>
        public override void Execute(CreateProjectViewModel contextViewModel, object? contextView)
        {
            _backgroundWorker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
            };
            _backgroundWorker.DoWork += (s, e) =>
            {
                ExecuteDispatched(contextViewModel, contextView);
            };
            _backgroundWorker.RunWorkerAsync();
        }

        public void ExecuteDispatched(CreateProjectViewModel contextViewModel, object? contextView)
        {
            var projectTemplateViewModel = ExecuteTemplateDownloadFromCloud(contextViewModel, contextView);

            // A null template also covers the case where no cloud template was selected. In that
            // case OperationFailed stays false, so IsCreationInProgress must be cleared here or
            // the UI would remain in progress.
            if (contextViewModel.OperationFailed || projectTemplateViewModel == null)
            {
                contextViewModel.IsCreationInProgress = false;
                return;
            }

            // show the create project-overlay with selection of the previously imported project template
            ViewModelService.ViewService.Dispatch(new Action(() =>
            {
                SetUpDialogModelForCreationFromTemplate(contextViewModel, projectTemplateViewModel);

                // With a configuration, progress is cleared before the configuration command
                // opens. Without one, CreateProjectViewCreateProjectCommand runs at once, and
                // IsCreationInProgress is not cleared here.
                if (projectTemplateViewModel.HasConfiguration)
                {
                    contextViewModel.IsCreationInProgress = false;

                    var createProjectViewEditConfigurationCommand = new CreateProjectViewEditConfigurationCommand();
                    createProjectViewEditConfigurationCommand.Execute(contextViewModel, contextView);
                }
                else
                {
                    var createProjectViewCreateProjectCommand = new CreateProjectViewCreateProjectCommand();
                    createProjectViewCreateProjectCommand.Execute(contextViewModel, contextView);
                }
            }));
        }

        /// <summary>
        /// Returns the template view model created on the server, or null when nothing is selected
        /// or any step in the try block fails. On failure it also sets OperationFailed and a
        /// localized OperationStatus.
        /// </summary>
        public ProjectTemplateViewModel? ExecuteTemplateDownloadFromCloud(CreateProjectViewModel contextViewModel, object? contextView)
        {
            // Resetting the flags first keeps a previous run's outcome from showing in this one.
            contextViewModel.OperationFailed = false;
            contextViewModel.OperationSucceeded = false;
            contextViewModel.OperationCanceled = false;
            contextViewModel.IsCreationInProgress = true;

            if (contextViewModel.SelectedTemplateFromCloudStorage == null)
            {
                return null;
            }

            // create unique temp path for cloud templates
            var uniqueIdentifier = Guid.NewGuid().ToString("N");
            // The GUID in "N" format is 32 hex digits without hyphens. It makes the folder unique
            // per run, so repeated imports of the same template name do not collide.
            var tempDirPath = Path.Combine(Path.GetTempPath(), "Template_" + contextViewModel.SelectedTemplateFromCloudStorage.Name + "_" + uniqueIdentifier);

            if (!Directory.Exists(tempDirPath))
            {
                Directory.CreateDirectory(tempDirPath);
            }

            // One read-write conversation spans the upload and the server operation, so both are
            // committed or rolled back together.
            var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            ViewModel viewModelWithFilePath;

            try
            {
                var targetDownloadFilePath = Path.Combine(tempDirPath, contextViewModel.SelectedTemplateFromCloudStorage.Name + ".sxmi");
                using (var httpClient = new WebClient())
                {
                    // The file at the template's BaseUrl plus "/Template.sxmi" is saved locally as
                    // <Name>.sxmi inside the unique temp folder.
                    httpClient.DownloadFile(contextViewModel.SelectedTemplateFromCloudStorage.BaseUrl + "/Template.sxmi", targetDownloadFilePath);
                }

                // This server-side temp path receives the uploaded file. It is then handed to the
                // server operation through XMIFilePathOnServer on the selected template.
                var xmiServerPath = TempFileService.GetTempFilePath();

                // put the downloaded file to the tmp dir on the server
                using (var file = new FileStream(targetDownloadFilePath, FileMode.Open, FileAccess.Read))
                {
                    ViewModelService.PutLargeData(file, xmiServerPath, conversation);
                }

                contextViewModel.SelectedTemplateFromCloudStorage.XMIFilePathOnServer = xmiServerPath;

                var inputViewModels = new List<ViewModel>() { contextViewModel.SelectedTemplateFromCloudStorage };

                // copy template from temp dir on the server to active workspace
                viewModelWithFilePath = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, Enumerable.Empty<ViewModel>(), false, conversation);

                ViewModelService.Commit(conversation);
            }
            catch (Exception e)
            {
                ViewModelService.Rollback(conversation);
                ErrorProvider.Instance.LogError(e.Message, e);
                contextViewModel.OperationFailed = true;

                // The exception message is passed through the localizer, and the result becomes
                // the status shown to the user.
                contextViewModel.OperationStatus = (string)LocalizationManager.Instance.Localize(e.Message, false, true, false);

                contextViewModel.IsCreationInProgress = false;

                return null;
            }

            // Only the EntityId of the operation's result is used. The template view model is
            // queried again by that id before being returned.
            var projectTemplateViewModel = ViewModelService.QueryViewModel<ProjectTemplateViewModel>(viewModelWithFilePath.EntityId, 1, null);

            return projectTemplateViewModel;
        }

        /// <summary>
        /// Adds the template to the dialog's list, selects it both by id and by its own IsSelected
        /// flag, and switches the dialog to creation from a template. ExecuteDispatched calls this
        /// inside Dispatch.
        /// </summary>
        public static void SetUpDialogModelForCreationFromTemplate(CreateProjectViewModel dialogModel, ProjectTemplateViewModel projectTemplateViewModel)
        {
            dialogModel.AddItemToProjectTemplates(projectTemplateViewModel);

            dialogModel.SelectedTemplateId = projectTemplateViewModel.EntityId;
            projectTemplateViewModel.IsSelected = true;

            dialogModel.CreateFromTemplate = true;
        }
    }
}
