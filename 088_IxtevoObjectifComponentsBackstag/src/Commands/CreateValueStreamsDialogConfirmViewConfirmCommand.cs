/*
 * Creates a project for each value stream listed in the confirm dialog, on a worker task that
 * BeginExecute starts. Execute takes the portfolio view from the parent dialog and hands it to
 * CreateProjects. CreateProjects takes a snapshot of every project whose status is Undefined or
 * CreationFailed, marks them Queued, then creates them one by one, marking each InCreation and
 * then CreationSucceeded or CreationFailed. Each creation runs in its own read-write conversation,
 * from a template or from uploaded XMI content, attaches the new project to the matching value
 * stream and commits, or rolls back on error. Status changes go through ViewService.Dispatch, and
 * any project still Queued or InCreation when the loop ends or throws is set back to Undefined so
 * a later confirm selects it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Confirms the creation of the Value Stream projects.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CreateValueStreamsDialogConfirmViewConfirmCommand : ViewModelCommand<CreateValueStreamsDialogConfirmViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Identifier of the backend service that both creation paths call through
        /// ExecuteOperation.
        /// </summary>
        private const string CreateProjectServiceId =
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";
        /// <summary>
        /// Operation names on that service: one for creation from a template, one for creation from
        /// an uploaded XMI file.
        /// </summary>
        private const string CreateProjectFromTemplateOperationId = "CreateProjectFromTemplate";
        private const string CreateProjectFromFileOperationId = "CreateProjectFromXmi";

        /// <inheritdoc/>
        public override void Execute(CreateValueStreamsDialogConfirmViewModel contextViewModel, object contextView)
        {
            // The confirm view sits inside the creation dialog, whose ProjectsView is the
            // portfolio holding the value streams; any other parent type makes this cast throw
            // InvalidCastException.
            CreateValueStreamsDialogModel creationView = (CreateValueStreamsDialogModel)contextViewModel.ParentViewModel;
            
            this.CreateProjects(contextViewModel, creationView.ProjectsView);
            
            // Reached only when CreateProjects returns normally. Per-project failures are recorded
            // on each entry and do not block confirmation, but a project with no matching value
            // stream throws and leaves IsConfirmed unset.
            contextViewModel.IsConfirmed = true;
        }

        private void CreateProjects(
            CreateValueStreamsDialogConfirmViewModel contextViewModel,
            CreateValueStreamsDialogPortfolioViewModel portfolioView)
        {
            // The returned array was taken before the statuses were changed, so the loop sees
            // exactly the projects selected for this run.
            var projectsConfirmViewEnumerable = GetProjectsToCreateAndSetStatusQueued(contextViewModel);

            // The finally block also runs when CreateProject throws for a missing value stream, so
            // the projects after the failing one are not left as Queued.
            try
            {
                foreach (var projectConfirmView in projectsConfirmViewEnumerable)
                {
                    // Marks the project InCreation before the blocking creation call below.
                    StartProjectCreation(projectConfirmView);

                    CreateProject(portfolioView, projectConfirmView);
                }
            }
            finally
            {
                SetProjectStatusForUncompletedCreation(contextViewModel);
            }
        }

        public static void StartProjectCreation(CreateValueStreamsDialogConfirmProjectViewModel projectConfirmView)
        {
            ViewModelService.ViewService.Dispatch(new Action(() =>
            {
                projectConfirmView.CreationStatus = ValueStreamProjectCreationStatus.InCreation;
            }));
        }

        public static void CreateProject(
            CreateValueStreamsDialogPortfolioViewModel portfolioView, 
            CreateValueStreamsDialogConfirmProjectViewModel projectConfirmView)
        {
            // Finds the value stream whose CreateProjectDialog is the one this confirm entry
            // refers to; that stream receives the created project.
            CreateValueStreamsDialogValueStreamViewModel containedInValueStream =
                portfolioView.ContainedValueStreams.FirstOrDefault(
                    s => s.CreateProjectDialog == projectConfirmView.CreateProjectDialog);

            // This exception is not caught in this method, so it ends the whole loop in
            // CreateProjects instead of marking only this project as failed.
            if (containedInValueStream == null)
            {
                throw new Exception("The associated Value Stream for the Project could not be determined.");
            }

            bool creationSuccess;

            try
            {
                CreateProjectAndUpdateValueStream(projectConfirmView, containedInValueStream);

                creationSuccess = true;
            }
            catch (Exception e)
            {
                creationSuccess = false;
                projectConfirmView.CreationFailedMessage = e.Message;
            }

            var finalCreationStatus = creationSuccess
                ? ValueStreamProjectCreationStatus.CreationSucceeded
                : ValueStreamProjectCreationStatus.CreationFailed;

            ViewModelService.ViewService.Dispatch(new Action(() =>
            {
                projectConfirmView.CreationStatus = finalCreationStatus;
            }));
        }

        public static void SetProjectStatusForUncompletedCreation(CreateValueStreamsDialogConfirmViewModel contextViewModel)
        {
            // Goes through all projects, not only those picked for this run, and touches only
            // entries left Queued or InCreation. Example: if the third of five projects throws in
            // CreateProject, the third (InCreation) and the fourth and fifth (Queued) go back to
            // Undefined.
            foreach (var projectConfirmView in (contextViewModel.ProjectsToCreate))
            {
                if (projectConfirmView.CreationStatus == ValueStreamProjectCreationStatus.Queued ||
                    projectConfirmView.CreationStatus == ValueStreamProjectCreationStatus.InCreation)
                {
                    ViewModelService.ViewService.Dispatch(new Action(() =>
                    {
                        projectConfirmView.CreationStatus = ValueStreamProjectCreationStatus.Undefined;
                    }));
                }
            }
        }

        public static IEnumerable<CreateValueStreamsDialogConfirmProjectViewModel>
            GetProjectsToCreateAndSetStatusQueued(CreateValueStreamsDialogConfirmViewModel contextViewModel)
        {
            // ToArray fixes the selection before the statuses change. A lazy Where would be
            // evaluated again when CreateProjects enumerates it and could skip entries already set
            // to Queued. Example: entries with Undefined, CreationSucceeded and CreationFailed
            // yield the first and the third.
            var projectsConfirmViewEnumerable = contextViewModel.ProjectsToCreate

                .Where(p => p.CreationStatus == ValueStreamProjectCreationStatus.Undefined ||
                            p.CreationStatus == ValueStreamProjectCreationStatus.CreationFailed)
                .ToArray();

            foreach (var projectConfirmView in projectsConfirmViewEnumerable)
            {
                ViewModelService.ViewService.Dispatch(new Action(() =>
                {
                    projectConfirmView.CreationStatus = ValueStreamProjectCreationStatus.Queued;
                }));
            }
            
            return projectsConfirmViewEnumerable;
        }

        private static void CreateProjectAndUpdateValueStream(
            CreateValueStreamsDialogConfirmProjectViewModel projectConfirmView,
            CreateValueStreamsDialogValueStreamViewModel containedInValueStream)
        {
            // One read-write conversation per project, so a failure rolls back only that project's
            // upload, creation and value-stream update.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            CreateProjectViewModel projectToCreate = projectConfirmView.CreateProjectDialog.CreateProjectView;
            try
            {
                ViewModel createdProject;

                if (projectToCreate.CreateFromTemplate)
                {
                    createdProject = CreateProjectFromTemplate(projectToCreate, conversation);
                }
                else
                {
                    createdProject = CreateProjectFromFile(projectToCreate, conversation);
                }

                // A new project view model is built from the created project's ids and assigned to
                // the value stream before the stream is saved in the same conversation.
                containedInValueStream.ValueStreamProject = new CreateValueStreamsDialogProjectViewModel();
                containedInValueStream.ValueStreamProject.Init(createdProject.EntityId, createdProject.OwnerEntityId);

                // Saving the value stream inside the conversation puts its link to the new project
                // into the same commit as the creation.
                ViewModelService.UpdateViewModel(containedInValueStream, executeAsync: false, conversationData: conversation);
                
                ViewModelService.CommitConversation(conversation);
            }
            catch
            {
                // Rollback discards the whole conversation, and the rethrow lets CreateProject
                // record the failure message.
                ViewModelService.RollbackConversation(conversation);
                throw;
            }

            // Pinning to the user board happens only after a successful commit, outside the
            // conversation.
            if (containedInValueStream.ValueStreamProject?.EntityId != null)
            {
                UserBoardTileService.TryToPinNewProjectToUserBoard(containedInValueStream.ValueStreamProject.EntityId);
            }
        }

        private static ViewModel CreateProjectFromTemplate(CreateProjectViewModel projectToCreate,ConversationData conversation)
        { 
            // The create-project view model is passed both as the context and as the object to
            // update, with no extra view models, and the call runs synchronously in the given
            // conversation.
            return ViewModelService.ExecuteOperation(CreateProjectServiceId, CreateProjectFromTemplateOperationId, projectToCreate, projectToCreate, Enumerable.Empty<ViewModel>(), executeAsync: false, conversationData: conversation);
        }
        
        private static ViewModel CreateProjectFromFile(CreateProjectViewModel projectToCreate,ConversationData conversation)
        {
            // The original path and flag are saved so the finally block can restore them. The view
            // model points at the uploaded copy only for the duration of the call, and XMIContent
            // is only read.
            string originalPayload = projectToCreate.XMIContent;
            string originalFilePath = projectToCreate.XMIFilePath;
            bool originalValueFromXMI = projectToCreate.IsValueStreamProjectCreation;

            try
            {
                // The content is first uploaded to a temporary path within the conversation, and
                // the operation then reads it from that path.
                string destinationFilePath = TempFileService.GetTempFilePath();
                // The stream reads the XMIContent text when it is set and falls back to the file at
                // XMIFilePath otherwise; an empty or null XMIContent selects the file path.
                using (Stream fileStream = string.IsNullOrEmpty(originalPayload)
                    ? new FileStream(projectToCreate.XMIFilePath, FileMode.Open, FileAccess.Read)
                    : new MemoryStream(Encoding.UTF8.GetBytes(originalPayload)))
                {
                    ViewModelService.PutLargeData(fileStream, destinationFilePath, conversation);
                }

                // While the operation runs, the view model carries the temporary upload path and
                // the value-stream flag set to true.
                projectToCreate.XMIFilePath = destinationFilePath;
                projectToCreate.IsValueStreamProjectCreation = true;

                return ViewModelService.ExecuteOperation(CreateProjectServiceId,
                    CreateProjectFromFileOperationId,
                    projectToCreate,
                    projectToCreate,
                    Enumerable.Empty<ViewModel>(),
                    executeAsync: false,
                    conversationData: conversation);
            }
            finally
            {
                // Restored whether the operation succeeds or throws, so a retry starts from the
                // user's original file path and flag.
                projectToCreate.IsValueStreamProjectCreation = originalValueFromXMI;
                projectToCreate.XMIFilePath = originalFilePath;
            }
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a thread-pool task, so this method returns at once.
            var executeTask = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute((CreateValueStreamsDialogConfirmViewModel)contextViewModel, contextView));

            // The continuation runs whether Execute completed or faulted. Each inner exception of
            // a faulted task is reported to ErrorProvider, and IsWorking is cleared in both cases.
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
