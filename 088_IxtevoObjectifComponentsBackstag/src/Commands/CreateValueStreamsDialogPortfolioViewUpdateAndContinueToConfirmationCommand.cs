using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Checks all the input and creates the DialogResult which is shown on the front end.
    /// Also validates all input and prepares the Confirm view to be shown
    /// on the next step. In this process, tallies up all the loaded information and creates sets of information.
    /// One for each project to be included in this VS run.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(500)]
    public class CreateValueStreamsDialogPortfolioViewUpdateAndContinueToConfirmationCommand : UpdateViewAndProceedCmd<CreateValueStreamsDialogPortfolioViewModel, CreateValueStreamsDialogConfirmViewModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc />
        public override void Execute(CreateValueStreamsDialogPortfolioViewModel contextViewModel, object contextView)
        {
            // The save runs synchronously here because GetExecuteAsync always returns false, so
            // the confirm view below is built from the refreshed children.
            UpdateViewModel(contextViewModel, GetExecuteAsync(contextViewModel));

            CreateValueStreamsDialogConfirmViewModel confirmViewModel = QueryViewModelToProceed(contextViewModel);

            ShowView(contextViewModel, confirmViewModel);
        }

        public override void UpdateViewModel(CreateValueStreamsDialogPortfolioViewModel contextViewModel, bool executeAsync)
        {
            //We need to cache the ipmconnection strings and saved values at this point because this update will clear them.
            Dictionary<CreateValueStreamsDialogValueStreamViewModel, CreateValueStreamsDialogCreateProjectDialogModel> cachedValueStreamCreateProjectDialogValues =
                contextViewModel.ContainedValueStreams.ToDictionary(vs => vs, vs => vs.CreateProjectDialog);

            // Inserting new value streams and updating the portfolio share one modifying
            // conversation, so a failure in either rolls both back together.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                // Only value streams without an EntityId are new and need inserting; the ones that
                // already exist are covered by the portfolio update below.
                ViewModelService.InsertViewModelsAndQueryResult(contextViewModel.ContainedValueStreams
                    .Where(vs => vs.EntityId == null)
                    .Select(vs => new ViewModelInsertRequest(vs, vs.GetType(), 0))
                    .ToArray(), executeAsync, conversation);

                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync, conversation);

                ViewModelService.CommitConversation(conversation);

                //Refreshing all the children so we can validate each project by specifying the individual views.
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new List<ViewModel> {contextViewModel});
            }
            catch (Exception e)
            {
                // The error is recorded rather than rethrown, so Execute still goes on to build
                // and show the confirm view after a failed save.
                ViewModelService.RollbackConversation(conversation);

                ErrorProvider.Instance.AddError(e);
            }

            //Ok... this is kinda dirty.. but bear with me. The conversation modifying the VS and its children never gets saved in the DB.
            //The one we refresh while looping through all the loaded children is going to look like what was stored in the DB before we started editing the VS data,
            //therefore we lose all our Ipm connection data and the transient information we just collected.

            //The fix for this is both stupid and simple, just paste the IPM connection strings from the cached details to the new viewmodels we just refreshed...
            foreach (CreateValueStreamsDialogValueStreamViewModel streamViewModel in contextViewModel.ContainedValueStreams)
            {
                // Cached values are matched by the same view model instance, so a stream the
                // refresh replaced with a new object finds no entry and keeps its refreshed
                // dialog.
                if (cachedValueStreamCreateProjectDialogValues.TryGetValue(streamViewModel, out CreateValueStreamsDialogCreateProjectDialogModel cachedIpmValues))
                {
                    streamViewModel.CreateProjectDialog = cachedIpmValues;
                }
            }
        }

        /// <inheritdoc />
        public override CreateValueStreamsDialogConfirmViewModel QueryViewModelToProceed(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
        {
            // The portfolio view must sit directly under the CreateValueStreamsDialogModel; any
            // other parent fails this cast.
            var dialog = (CreateValueStreamsDialogModel) contextViewModel.ParentViewModel;

            var targetViewModel = new CreateValueStreamsDialogConfirmViewModel();
            targetViewModel.InitNew(contextViewModel.OwnerEntityId, dialog);

            //In our case, we're just going to copy over the information we got from the specific views.
            AddProjectViewsToConfirm(dialog.ProjectsView, targetViewModel);
            // The confirm view is cached before it is returned so later commands on the confirm
            // step can find it.
            ViewModelCache.CacheViewModel(targetViewModel);

            return targetViewModel;
        }

        private void AddProjectViewsToConfirm(CreateValueStreamsDialogPortfolioViewModel sourceView, CreateValueStreamsDialogConfirmViewModel targetView)
        {
            // Only streams whose IsProjectReadyToCreate is exactly true become confirm rows; false
            // and null are both skipped.
            foreach (CreateValueStreamsDialogCreateProjectDialogModel createProjectDialog in
                sourceView.ContainedValueStreams.Where(s => s.IsProjectReadyToCreate == true).Select(s => s.CreateProjectDialog))
            {
                CreateProjectViewModel createProjectView = createProjectDialog.CreateProjectView;

                var confirmProjectView = targetView.CreateItemInProjectsToCreate(true);
                confirmProjectView.Name = createProjectView.Name;
                confirmProjectView.ShortName = createProjectView.ShortName;
                confirmProjectView.XMIFilePath = createProjectView.XMIFilePath;
                confirmProjectView.CreateAsTemplate = createProjectView.CreateAsTemplate;
                // With no organization selected, the first one in the list is used; an empty list
                // makes First throw.
                confirmProjectView.SelectedOrganizationName = (createProjectView.GetSelectedOrganization() ?? createProjectView.Organizations.First()).Name;
                confirmProjectView.IsCreateFromTemplate = createProjectView.CreateFromTemplate;
                // From file is always the opposite of from template, so exactly one of the two
                // flags is set.
                confirmProjectView.IsCreateFromFile = !createProjectView.CreateFromTemplate;
                confirmProjectView.IsMigrationFromOtherSystem = createProjectView.IsMigrationFromOtherSystem;
                // The row keeps the same dialog instance, which lets the edit command reopen it
                // and the back command find its value stream again.
                confirmProjectView.CreateProjectDialog = createProjectDialog;

                //Sets the selected template properties if it was selected...
                if (createProjectView.SelectedTemplateId != null)
                {
                    // Template ids are compared without their version, so a selected id still
                    // matches after the template has moved to a newer version.
                    ProjectTemplateViewModel selectedTemplate = createProjectView.ProjectTemplates.FirstOrDefault(t => t.EntityId.EqualsIgnoreVersion(createProjectView.SelectedTemplateId));
                    if (selectedTemplate != null)
                    {
                        confirmProjectView.SelectedTemplateName = selectedTemplate.Name;
                        confirmProjectView.StereoTypeHierarchy = selectedTemplate.StereoTypeHierarchy;
                    }
                    else
                    {
                        // If no template matches, the selected id may name a revision; a revision
                        // supplies only a name and never a stereotype hierarchy.
                        ProjectTemplateRevisionViewModel selectedTemplateRevision = createProjectView.ProjectTemplates.SelectMany(pt => pt.ProjectTemplateRevisions).FirstOrDefault(t => t.EntityId.EqualsIgnoreVersion(createProjectView.SelectedTemplateId));
                        if (selectedTemplateRevision != null)
                        {
                            confirmProjectView.SelectedTemplateName = selectedTemplateRevision.Name;
                        }
                    }
                }

                ViewModelCache.CacheViewModel(confirmProjectView);
            }
        }

        /// <inheritdoc />
        public virtual void ShowView(CreateValueStreamsDialogPortfolioViewModel contextViewModel, CreateValueStreamsDialogConfirmViewModel viewModelToShow)
        {
            ((CreateValueStreamsDialogModel) contextViewModel.ParentViewModel).ShowConfirmView(viewModelToShow);
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
        {
            //Can't be executed asynchronously right now.
            return false;
        }

        /// <inheritdoc />
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is cleared in the continuation whether Execute succeeds or fails.
            IsWorking = true;

            // Execute runs on a worker thread, and any exception it throws ends up in the task
            // rather than with the caller.
            var beginExecute = Task.Factory.StartNew(() => this.Execute((CreateValueStreamsDialogPortfolioViewModel) contextViewModel, contextView));

            beginExecute.ContinueWith(task =>
            {
                // A faulted task's AggregateException can wrap several exceptions, so each inner
                // one is reported on its own.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
    }
}
