/*
 * Moves the value-streams dialog from its confirm step to the backlog assignment step. Execute
 * gets the target view from QueryViewModelToProceed, which asks a backend service operation for
 * the backlog assignment view of the parent dialog's portfolio. It then starts a backlog refresh
 * command on each value stream in that view, and ShowView hands the view to the parent dialog.
 * BeginExecute runs Execute on a separate task, keeps IsWorking set while it runs, and passes any
 * exceptions to ErrorProvider. The confirm view's parent must be a CreateValueStreamsDialogModel,
 * because the direct casts throw InvalidCastException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Will retrieve the Backlog Assignment view and show it, for us to assign previously existing backlogs to the project we're about to create.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(0)]
    public class CreateValueStreamsDialogConfirmViewContinueCommand : ProceedToNextViewCmd<CreateValueStreamsDialogConfirmViewModel, CreateValueStreamsDialogBacklogAssignmentViewModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc />
        public override void Execute(CreateValueStreamsDialogConfirmViewModel contextViewModel, object contextView)
        {
            CreateValueStreamsDialogBacklogAssignmentViewModel backlogAssignmentView = QueryViewModelToProceed(contextViewModel);

            ShowView(contextViewModel, backlogAssignmentView);
        }

        /// <inheritdoc />
        public override CreateValueStreamsDialogBacklogAssignmentViewModel QueryViewModelToProceed(CreateValueStreamsDialogConfirmViewModel contextViewModel)
        {
            // A direct cast, so a confirm view whose parent is some other type fails here.
            var dialog = (CreateValueStreamsDialogModel) contextViewModel.ParentViewModel;
            var contextPortfolio = dialog.ProjectsView;

            // The dialog's ProjectsView is the portfolio context that the service query runs
            // against.
            CreateValueStreamsDialogBacklogAssignmentViewModel backlogAssignmentView = QueryBacklogAssignmentView(contextPortfolio);
            // Refreshes are started on the returned view before it is passed back for showing.
            RefreshBacklogAssignmentValueStreamViews(backlogAssignmentView);

            return backlogAssignmentView;
        }

        /// <inheritdoc />
        public CreateValueStreamsDialogBacklogAssignmentViewModel QueryBacklogAssignmentView(ViewModel contextPortfolio)
        {
            // Both lists are empty, so the query is given no models to assign to or copy from.
            IEnumerable<ViewModel> modelsToAssignTo = Enumerable.Empty<ViewModel>();
            IEnumerable<ViewModel> modelsToCopyFrom = Enumerable.Empty<ViewModel>();

            // The service operation is selected by its type name and operation name strings. The
            // cast throws if the result has another type, while a null result passes through.
            var BacklogAssignmentView = (CreateValueStreamsDialogBacklogAssignmentViewModel) ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService",
                "QueryValueStreamsDialogBacklogAssignmentView",
                contextPortfolio, modelsToAssignTo, modelsToCopyFrom,
                false);
            return BacklogAssignmentView;
        }

        private void RefreshBacklogAssignmentValueStreamViews(CreateValueStreamsDialogBacklogAssignmentViewModel backlogAssignmentView)
        {
            //Call this for each value stream view...
            foreach (var valueStream in backlogAssignmentView.ValueStreams)
            {
                // Each value stream gets its own new command instance, started with no view.
                var command = new CreateValueStreamsDialogSourceValueStreamViewRefreshProjectBacklogsCommand();
                command.BeginExecute(valueStream, null);
            }
        }

        /// <inheritdoc />
        public virtual void ShowView(CreateValueStreamsDialogConfirmViewModel contextViewModel, CreateValueStreamsDialogBacklogAssignmentViewModel viewModelToShow)
        {
            ((CreateValueStreamsDialogModel) contextViewModel.ParentViewModel).ShowBacklogView(viewModelToShow);
        }

        /// <inheritdoc />
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Set before the task starts and cleared only in the continuation, so the busy state
            // covers the whole of Execute.
            IsWorking = true;

            // BeginExecute returns immediately; Execute runs on the started task.
            var beginExecute = Task.Factory.StartNew(() => this.Execute((CreateValueStreamsDialogConfirmViewModel) contextViewModel, contextView));

            // The continuation runs once the task finishes in any state, so IsWorking is reset
            // whether Execute succeeded or faulted.
            beginExecute.ContinueWith(task =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    // A fault arrives as an AggregateException, and each inner exception is
                    // reported separately.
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
