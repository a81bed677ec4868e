/*
 * Saves the project group dialog and replaces it with a fresh one in the same window.
 * SaveDialogAndInitNew sends the dialog to the dialog service's InsertAndInitViewData operation,
 * with the parent as context when there is one. It then sets the returned model's parent and
 * copies static dialog data onto it. Execute swaps the window's data context to the new model,
 * focuses its first element, and then removes the old model from the factory. BeginExecute runs
 * Execute on a task, reporting faults and clearing IsWorking.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(800)]
   [CommandRequiredAccessRight(AccessKind.Create)]
   public class ProjectGroupDialogSaveAndNewCommand : ViewModelCommand<ProjectGroupDialogModel>, IAsyncViewModelCommand
   {
      private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
      private const string OperationId = "InsertAndInitViewData";

      public ProjectGroupDialogModel SaveDialogAndInitNew(ProjectGroupDialogModel contextViewModel)
      {
         var contextViewModels = new List<ViewModel>();
         if (contextViewModel.ParentViewModel != null)
            contextViewModels.Add(contextViewModel.ParentViewModel);

         // The same dialog model is passed as both of the first two view model arguments, and the
         // result is cast with as.
         var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, contextViewModels) as ProjectGroupDialogModel;
         result.SetParentViewModel(contextViewModel.ParentViewModel);
         DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, result);

         return result;
      }

      public override void Execute(ProjectGroupDialogModel contextViewModel, object contextView)
      {
         var newViewModel = SaveDialogAndInitNew(contextViewModel);

         WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newViewModel);
         WpfViewService.PaneService.FocusFirstElement(newViewModel);

         // The old model is removed from the factory only after the window has switched to the new
         // one.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
      }

      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;
         var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((ProjectGroupDialogModel)contextViewModel,contextView));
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
