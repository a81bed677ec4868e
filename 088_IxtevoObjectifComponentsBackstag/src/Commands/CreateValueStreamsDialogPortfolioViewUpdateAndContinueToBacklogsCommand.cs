/*
 * Moves the dialog from the portfolio page to the backlog assignment page. Execute first updates
 * the portfolio view model through the base class, then gets the backlog view and passes it to the
 * parent CreateValueStreamsDialogModel to show. The parent's backlog view is reused unless it is
 * missing or the portfolio page is dirty. In that case a new one is queried from the value stream
 * service and a backlog refresh is started for each of its value streams. BeginExecute runs
 * Execute on a task, setting IsWorking around it and reporting faults.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(600)]
   [CommandRequiredAccessRight(AccessKind.Create)]
   public class CreateValueStreamsDialogPortfolioViewUpdateAndContinueToBacklogsCommand :
      UpdateViewAndProceedCmd<CreateValueStreamsDialogPortfolioViewModel, CreateValueStreamsDialogBacklogAssignmentViewModel>, IAsyncViewModelCommand
   {
      public override void Execute(CreateValueStreamsDialogPortfolioViewModel contextViewModel, object contextView)
      {
         UpdateViewModel(contextViewModel, GetExecuteAsync(contextViewModel));

         var viewToShow = QueryViewModelToProceed(contextViewModel);
         ShowView(contextViewModel, viewToShow);
      }

      public override CreateValueStreamsDialogBacklogAssignmentViewModel QueryViewModelToProceed(
         CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         // The cast assumes the parent is a CreateValueStreamsDialogModel; any other parent throws
         // InvalidCastException.
         var parentViewModel = (CreateValueStreamsDialogModel)contextViewModel.ParentViewModel;

         var backlogView = parentViewModel.BacklogView;
         if (backlogView == null || contextViewModel.IsDirty)
         {
            // The query takes the parent's ProjectsView as its context, not this portfolio model.
            backlogView = QueryBacklogAssignmentView(parentViewModel.ProjectsView);
            RefreshBacklogAssignmentValueStreamViews(backlogView);
         }

         return backlogView;
      }

      public CreateValueStreamsDialogBacklogAssignmentViewModel QueryBacklogAssignmentView(ViewModel contextPortfolio)
      {
         // The service operation gets empty target and context collections and false as its last
         // argument.
         IEnumerable<ViewModel> targetViewModels = Enumerable.Empty<ViewModel>();
         IEnumerable<ViewModel> contextViewModels = Enumerable.Empty<ViewModel>();
         return (CreateValueStreamsDialogBacklogAssignmentViewModel)ViewModelService.ExecuteOperation(
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService",
            "QueryValueStreamsDialogBacklogAssignmentView", contextPortfolio, targetViewModels, contextViewModels, false);
      }

      private void RefreshBacklogAssignmentValueStreamViews(CreateValueStreamsDialogBacklogAssignmentViewModel backlogAssignmentView)
      {
         foreach (var valueStreamViewModel in backlogAssignmentView.ValueStreams)
         {
            // Each value stream gets its own new refresh command, started through BeginExecute
            // with no view.
            var cmd = new CreateValueStreamsDialogSourceValueStreamViewRefreshProjectBacklogsCommand();
            cmd.BeginExecute(valueStreamViewModel, null);
         }
      }

      public virtual void ShowView(CreateValueStreamsDialogPortfolioViewModel contextViewModel, CreateValueStreamsDialogBacklogAssignmentViewModel viewModelToShow)
      {
         var parentViewModel = (CreateValueStreamsDialogModel)contextViewModel.ParentViewModel;
         parentViewModel.ShowBacklogView(viewModelToShow);
      }

      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;
         // Execute runs on a task from Task.Factory.StartNew. The continuation runs whether or not
         // the task faulted, passes each inner exception to ErrorProvider, and then clears
         // IsWorking.
         var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
            this.Execute((CreateValueStreamsDialogPortfolioViewModel)contextViewModel,contextView));
         task.ContinueWith(x =>
         {
            if (task.IsFaulted && task.Exception != null)
            {
               foreach (var innerException in task.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(innerException);
               }
            }

            IsWorking = false;
         });
      }
   }
}
