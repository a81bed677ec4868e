/*
 * Exports an activity's appointments through the ActivityExchangeService
 * "ExportAppointmentsToExchange" operation and refreshes that activity afterwards. Callers can run
 * it synchronously through Execute or in the background through BeginExecute.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   /// <summary>
   /// generic command for activities
   /// exporting their appointments to Exchange.
   /// </summary>
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
   [CommandPosition(3100)]
   [CommandRequiredAccessRight(AccessKind.Read)]
   public class ActivityCommandsExportAppointmentsToExchangeCommand : GenericExecuteCmd, IAsyncViewModelCommand
   {
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService"; }
      }

      protected override string OperationId
      {
         get { return "ExportAppointmentsToExchange"; }
      }

      /// <summary>
      /// Only the activity the command ran on is refreshed after the export.
      /// </summary>
      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
      {
         return new List<ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      /// <summary>executes the command for the context viewmodel</summary>
      /// <param name="contextViewModel">the context viewmodel</param>
      /// <param name="contextView">the view that is bound to the context viewmodel.</param>
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      /// <summary>
      /// Returns at once, without waiting for the export. IsWorking stays true until the
      /// continuation below has run.
      /// </summary>
      public void BeginExecute(ViewModel contextViewModel, object contextView)
      {
         IsWorking = true;
         // Execute runs on a task started by the task factory, off the calling thread.
         System.Threading.Tasks.Task executionTask = System.Threading.Tasks.Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
         // The continuation runs whether the task succeeded or faulted. Each inner exception of a
         // faulted task goes to ErrorProvider instead of being rethrown. IsWorking is cleared last
         // in every case.
         executionTask.ContinueWith(a =>
         {
            if (executionTask.IsFaulted && executionTask.Exception != null)
            {
               foreach (Exception exception in executionTask.Exception.InnerExceptions)
               {
                  ErrorProvider.Instance.AddError(exception);
               }
            }

            IsWorking = false;
         });
      }
   }
}
