/*
 * Saves a value stream dialog on a worker task that BeginExecute starts. When IsProjectCreated is
 * set, a new project is created through the value stream service, from a template or from uploaded
 * XMI content, and the workspace is refreshed; otherwise the dialog is just updated. After a
 * successful save, the uploaded XMI files listed on the dialog are deleted, IsDirty is cleared and
 * the view is closed. Any exception skips this cleanup and closing, and the continuation in
 * BeginExecute reports it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(600)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ValueStreamDialogSaveCommand : ViewModelCommand<ValueStreamDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service and operation names for the two creation paths; the template path uses
        /// CreateProjectForValueStream.
        /// </summary>
        private const string CreateProjectService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService";
        private const string CreateProjectFromTemplate = "CreateProjectForValueStream";
        private const string CreateProjectFromFileForValueStream = "CreateProjectFromFileForValueStream";

        /// <inheritdoc/>
        public override void Execute(ValueStreamDialogModel contextViewModel, object contextView)
        {
            try
            {
                if (contextViewModel.IsProjectCreated)
                {
                    if (contextViewModel.CreateProjectDialog.CreateProjectView.CreateFromTemplate)
                    {
                        CreateProjectAndUpdateViewModel(contextViewModel);
                    }
                    else
                    {
                        CreateProjectWithFileAndUpdateViewModel(contextViewModel);
                    }
                }
                else
                {
                    UpdateViewModel(contextViewModel);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Reached only after a successful save, because exceptions propagate past this point.
            // Each listed temporary file that still exists is deleted, and missing ones are
            // skipped.
            foreach (var filePath in contextViewModel.FilePathsToUploadedXmiFiles)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            // The dialog closes only on success, so a failed save leaves it open with its changes.
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void CreateProjectAndUpdateViewModel(ValueStreamDialogModel contextViewModel)
        {
            CreateProjectViewModel ProjectToCreate = contextViewModel.CreateProjectDialog.CreateProjectView;

            // The project being created and the dialog are both passed as view models to update
            // from the operation result.
            List<ViewModel> projectToAssignUpdateList = new List<ViewModel>
            {
                ProjectToCreate,
                contextViewModel
            };

            List<ViewModel> workspaceToUpdateList = new List<ViewModel>();
            // The user board is added for updating only when it is the current backstage content;
            // otherwise the list stays empty.
            if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
            {
                workspaceToUpdateList.Add(ApplicationService.Backstage.BackstageContent);
            }

            // This call passes no conversation or async flag, unlike the file path below.
            ViewModelService.ExecuteOperation(CreateProjectService,
                CreateProjectFromTemplate,
                contextViewModel,
                projectToAssignUpdateList,
                workspaceToUpdateList);

            WorkspaceService.RefreshWorkspace();
        }

        private void CreateProjectWithFileAndUpdateViewModel(ValueStreamDialogModel contextViewModel)
        {
            CreateProjectViewModel ProjectToCreate = contextViewModel.CreateProjectDialog.CreateProjectView;

            List<ViewModel> projectToAssignUpdateList = new List<ViewModel>
            {
                ProjectToCreate,
                contextViewModel
            };

            List<ViewModel> workspaceToUpdateList = new List<ViewModel>();
            if (ApplicationService.Backstage.BackstageContent is UserBoardViewModel)
            {
                workspaceToUpdateList.Add(ApplicationService.Backstage.BackstageContent);
            }

            // Saves the path and flag so the finally block can restore them after the operation;
            // XMIContent itself is only read.
            string originalPayload = ProjectToCreate.XMIContent;
            string originalFilePath = ProjectToCreate.XMIFilePath;
            bool originalValueFromXMI = ProjectToCreate.IsValueStreamProjectCreation;

            // The upload and the creation share one read-write conversation, so they are committed
            // or rolled back together.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            
            try
            {
                string destinationFilePath = TempFileService.GetTempFilePath();
                // The XMIContent text is read when it is set; otherwise the file at XMIFilePath is
                // opened.
                using (Stream fileStream = string.IsNullOrEmpty(originalPayload)
                    ? new FileStream(ProjectToCreate.XMIFilePath, FileMode.Open, FileAccess.Read)
                    : new MemoryStream(Encoding.UTF8.GetBytes(originalPayload)))
                {
                    ViewModelService.PutLargeData(fileStream, destinationFilePath, conversation);
                }

                // During the operation the project view model points at the uploaded temporary
                // copy and is flagged as a value stream creation.
                ProjectToCreate.XMIFilePath = destinationFilePath;
                ProjectToCreate.IsValueStreamProjectCreation = true;

                ViewModelService.ExecuteOperation(CreateProjectService,
                    CreateProjectFromFileForValueStream,
                    contextViewModel,
                    projectToAssignUpdateList,
                    workspaceToUpdateList,
                    executeAsync: false,
                    conversationData: conversation);

                ViewModelService.CommitConversation(conversation);
            }
            catch
            {
                ViewModelService.RollbackConversation(conversation);
                throw;
            }
            finally
            {
                // Restores the user's file path and flag whether the operation succeeded or threw.
                ProjectToCreate.IsValueStreamProjectCreation = originalValueFromXMI;
                ProjectToCreate.XMIFilePath = originalFilePath;
            }

            // Reached only after commit, because a failure rethrows before the refresh.
            WorkspaceService.RefreshWorkspace();
        }
        

        private void UpdateViewModel(ValueStreamDialogModel contextViewModel)
        {
            // Plain save of the dialog, used when IsProjectCreated is false, for example after the
            // reset command.
            ViewModelService.UpdateViewModel(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Runs Execute on a thread-pool task, as the confirm command does. Each inner
            // exception of a fault goes to ErrorProvider, and IsWorking is cleared afterwards in
            // every case.
            var executeTask = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute((ValueStreamDialogModel)contextViewModel, contextView));

            executeTask.ContinueWith((a) =>
            {
                if (executeTask.IsFaulted && executeTask.Exception != null)
                {
                    foreach (var curException in executeTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(curException);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
