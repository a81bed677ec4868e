/*
 * Deletes a state node after the user confirms by running the DeleteState operation of the process
 * state machine service. The caption and the question come from localization, each with an English
 * fallback, and the question names the node's state.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(800)]
   public class ProcessStateMachineStateNodeViewDeleteCommand : DeleteViewCmd<ProcessStateMachineStateNodeViewModel>
   {
      protected override string GetConfirmCaption(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
      {
         string result = LocalizationService.Localize("ProcessStateMachineStateNodeViewDeleteCommand_ConfirmCaption");
         // A result starting with "@" is treated as an untranslated key and replaced by the
         // default; the question below uses the same rule.
         if (result.StartsWith("@"))
            result = "Delete element";
         return result;
      }

      protected override string GetConfirmQuestion(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
      {
         string result = LocalizationService.Localize("ProcessStateMachineStateNodeViewDeleteCommand_ConfirmQuestion");
         if (result.StartsWith("@"))
            result = "Do you really want to delete \"{0}\"?";

         // The fallback and any translation need a {0} slot for the state name, giving for example
         // Do you really want to delete "Approved"?
         return string.Format(result, contextViewModel.SemanticElement.StateName);
      }

      protected string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService"; }
      }

      protected string OperationId
      {
         get { return "DeleteState"; }
      }

      public override void Execute(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
      {
         // Nothing is sent to the service when the user declines.
         if (Confirm(contextViewModel, contextView))
         {
            // Whether the operation runs asynchronously is decided by the base class's
            // GetExecuteAsync.
            bool async = GetExecuteAsync(contextViewModel);
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>(), async);
         }
      }
   }
}
