/*
 * Back command, at position 200 and requiring read access, that returns the create-value-streams
 * dialog from backlog assignment to its projects view. Execute queries the
 * CreateValueStreamsDialogPortfolioViewModel again by the current projects view's EntityId at
 * depth 0 and hands it to ShowProjectsView on the parent dialog model. BeginExecute runs Execute
 * on a background task, sets IsWorking while it runs and reports each inner exception of a faulted
 * task to ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;
  using System;
  using System.Threading.Tasks;

    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogBacklogAssignmentViewNavigateBackCommand
        : ProceedToNextViewCmd<CreateValueStreamsDialogBacklogAssignmentViewModel,
            CreateValueStreamsDialogPortfolioViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(CreateValueStreamsDialogBacklogAssignmentViewModel contextViewModel,
            object contextView)
        {
            // The cast requires the assignment view's direct parent to be the
            // CreateValueStreamsDialogModel.
            var greatestGrandParent = (CreateValueStreamsDialogModel)contextViewModel.ParentViewModel;

            var projectsView =
                ViewModelService.QueryViewModel<CreateValueStreamsDialogPortfolioViewModel>(
                    greatestGrandParent.ProjectsView.EntityId, 0);

            greatestGrandParent.ShowProjectsView(projectsView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The cast to the assignment view model happens inside the task, so a wrong type
            // faults the task and is reported below.
            var task = Task.Factory.StartNew(() =>
            {
                Execute((CreateValueStreamsDialogBacklogAssignmentViewModel)contextViewModel, contextView);
            });
            // The continuation runs whether the task succeeds or faults, so IsWorking is cleared
            // either way.
            task.ContinueWith(a =>
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception inner in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(inner);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}
