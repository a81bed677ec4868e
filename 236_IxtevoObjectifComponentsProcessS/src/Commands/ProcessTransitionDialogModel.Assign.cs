/*
 * Lets the user pick an existing event for a transition. The service's QueryEventsBrowser
 * operation builds a selection dialog and the dialog is shown. Only a confirmed dialog assigns the
 * selected event to the transition.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(400)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessTransitionDialogAssignEventCommand : ViewModelCommand<ProcessTransitionDialogModel>
   {
      public override void Execute(ProcessTransitionDialogModel contextViewModel, object contextView)
      {
         const string serviceId = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
         const string operationId = "QueryEventsBrowser";
         // The result is cast directly, so any other return type raises InvalidCastException here.
         var selectBrowserDialog = (SelectProcessEventDialogModel) ViewModelService.ExecuteOperation(serviceId, operationId, contextViewModel, contextViewModel, new List<ViewModel>());

         // If the dialog is cancelled, the transition keeps its current event.
         if (ViewModelService.ViewService.ShowDialog(selectBrowserDialog, contextView, null))
         {
            ProcessEventViewModel createdEvent = selectBrowserDialog.SelectedEvent;
            contextViewModel.Event = createdEvent;
         }
      }
   }  
}
