/*
 * Saves the backlog views of the value-stream dialog and closes it, either directly or on a
 * background task. BeginExecute runs Execute on a worker task and keeps IsWorking true until that
 * task has finished. Any exceptions the task raised are passed to the shared error provider, one
 * for each inner exception.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogBacklogAssignmentViewSaveCommand :
      ViewModelCommand<CreateValueStreamsDialogBacklogAssignmentViewModel>,
      IAsyncViewModelCommand
   {
      public override void Execute(CreateValueStreamsDialogBacklogAssignmentViewModel contextViewModel, object contextView)
      {
         // With no backlog views nothing is saved and the dialog stays open.
         if (!contextViewModel.BacklogViews.Any())
         {
            return;
         }
         // The backlog views are the models to update, and the empty sequence is the second
         // argument.
         ViewModelService.UpdateAndQueryViewModels(contextViewModel.BacklogViews, Enumerable.Empty<ViewModel>());
         ViewModelService.ViewService.CloseView(contextView);
      }

      public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;

         // The cast assumes the caller passes the view model type this command is declared for.
         Task beginExecute = Task.Factory.StartNew(() => Execute((CreateValueStreamsDialogBacklogAssignmentViewModel)contextViewModel, contextView));

         // The continuation runs whether the task succeeded or faulted, so IsWorking is always
         // reset.
         beginExecute.ContinueWith(a =>
         {
            if (beginExecute.IsFaulted && beginExecute.Exception != null)
            {
               foreach (Exception innerException in beginExecute.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(innerException);
               }
            }
            IsWorking = false;
         });
      }
   }
}
