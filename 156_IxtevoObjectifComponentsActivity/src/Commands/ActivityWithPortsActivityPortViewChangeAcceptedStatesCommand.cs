/*
 * A write-access command that lets the user pick which states an activity port accepts.
 * QueryDialog asks the ActivityWithPortsService operation for the available states and marks those
 * the port already accepts, matching entity ids with EqualsIgnoreVersion. After the dialog closes,
 * UpdateDialogModel reconciles the port's accepted-state list with the dialog's selection and then
 * sends the port through UpdateAndQueryViewModels. GetExecuteAsync and Execute only delegate to
 * the base command.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(1200),
    CommandRequiredAccessRight(AccessKind.Write),
    IsSessionContextIndependent]
   public class ActivityWithPortsActivityPortViewChangeAcceptedStatesCommand :
      UpdateViewWithDialogCmd<ActivityWithPortsActivityPortViewModel, AvailableAcceptedStatesViewModel>
   {
      private const String ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityWithPortsService";
      private const String OperationId = "QueryAvailableAcceptedStates";

      protected override bool GetExecuteAsync(ActivityWithPortsActivityPortViewModel contextViewModel, AvailableAcceptedStatesViewModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ActivityWithPortsActivityPortViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override AvailableAcceptedStatesViewModel QueryDialog(ActivityWithPortsActivityPortViewModel contextViewModel)
      {
         // The port view model is passed both as context and as input, with an empty extra list;
         // the as-cast turns any other result type into null.
         AvailableAcceptedStatesViewModel dialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                                                     contextViewModel, contextViewModel, new List<ViewModel>()) as 
                                                                                                                 AvailableAcceptedStatesViewModel;
         // With no dialog model there is nothing to show, so null is returned.
         if (dialog == null)
         {
            return null;
         }

         // Both branches assign IsSelected, so every state's flag comes only from the port's
         // current list and no earlier value survives.
         foreach (AvailableAcceptedStateViewModel state in dialog.States)
         {
            if (contextViewModel.AcceptedActivityPortStates.Any(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId)))
            {
               state.IsSelected = true;
            }
            else
            {
               state.IsSelected = false;
            }
         }
         return dialog;
      }

      /// <summary>
      /// Reconciles the selection against the port's list. Example: the port accepts A and B, and
      /// the dialog has A and C selected with B cleared; C is added, B is removed and A is left as
      /// it is.
      /// </summary>
      public override void UpdateDialogModel(ActivityWithPortsActivityPortViewModel contextViewModel, AvailableAcceptedStatesViewModel dialogModel, bool executeAsync)
      {
         foreach (AvailableAcceptedStateViewModel state in dialogModel.States)
         {
            if (state.IsSelected)
            {
               // Without this check, a state that is selected and already accepted would be added
               // a second time.
               if (contextViewModel.AcceptedActivityPortStates.Any(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId)) == false)
               {
                  ActivityWithPortsAcceptedActivityPortStateViewModel itemState = contextViewModel.CreateItemInAcceptedActivityPortStates(true);
                  itemState.StateElementName = state.Name;
                  itemState.StateElementId = state.EntityId;
                  itemState.Icon = state.Icon;
               }
            }
            else
            {
               // FirstOrDefault finds one match, so at most one entry is removed for each cleared
               // state.
               ActivityWithPortsAcceptedActivityPortStateViewModel itemState = contextViewModel.AcceptedActivityPortStates
                                                                                              .FirstOrDefault(s => s.StateElementId.EqualsIgnoreVersion(state.EntityId));
               if (itemState != null)
               {
                  contextViewModel.RemoveItemFromAcceptedActivityPortStates(itemState);
               }
            }
         }
         // The same one-element list is given for both update and query, so the port is saved and
         // then re-read.
         var viewModels = new List<ActivityWithPortsActivityPortViewModel> { contextViewModel };
         ViewModelService.UpdateAndQueryViewModels(viewModels, viewModels);
      }
   }
}
