/*
 * Deletes a process action from the transition or state configuration that owns it and keeps the
 * remaining action data consistent. Each branch reads the deleted action's Position and removes
 * the action from Actions. It then moves every later action down by one. If no remaining action
 * has the same FullTypeName, it clears the used flag on the matching entries in ActionTypes. The
 * transition branch then refreshes its one action list, while the state branch refreshes only the
 * list for the deleted action's invoke type. Any other parent leaves everything unchanged.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(400)]
   public class ProcessActionViewDeleteCommand : DeleteViewCmd<ProcessActionViewModel>
   {
      public override void Execute(ProcessActionViewModel contextViewModel, object contextView)
      {
         if (contextViewModel.ParentViewModel is ProcessTransitionConfigurationModel)
         {
            ProcessTransitionConfigurationModel configurationModel = contextViewModel.ParentViewModel as ProcessTransitionConfigurationModel;
            // Read before removal because the loop below uses it to close the gap: positions 0, 1,
            // 2, 3 with 1 deleted become 0, 1, 2.
            long deletedPosition = contextViewModel.Position;
            configurationModel.RemoveItemFromActions(contextViewModel);
            foreach (ProcessActionViewModel action in configurationModel.Actions)
            {
               if (action.Position > deletedPosition)
               {
                  action.Position = action.Position - 1;
               }
            }
            // Clearing IsUsed lets the add commands offer a single-use type again, since their
            // CanExecute tests AllowMultiple or not IsUsed; while another action of that type
            // remains, the flag stays set.
            if (!configurationModel.Actions.Any(cur => cur.FullTypeName == contextViewModel.FullTypeName))
            {
               foreach (ProcessConfigurationTypeModel actionType in configurationModel.ActionTypes.Where(cur => cur.FullTypeName == contextViewModel.FullTypeName))
               {
                  actionType.SetIsUsed(false);
               }
            }
            // Runs last so the refreshed list shows both the removal and the new positions.
            configurationModel.RefreshActions();
         }
         else if (contextViewModel.ParentViewModel is ProcessStateConfigurationModel)
         {
            ProcessStateConfigurationModel configurationModel = contextViewModel.ParentViewModel as ProcessStateConfigurationModel;
            long deletedPosition = contextViewModel.Position;
            configurationModel.RemoveItemFromActions(contextViewModel);
            // This loop covers all of Actions, whatever each action's invoke type.
            foreach (ProcessActionViewModel action in configurationModel.Actions)
            {
               if (action.Position > deletedPosition)
               {
                  action.Position = action.Position - 1;
               }
            } 
            if (!configurationModel.Actions.Any(cur => cur.FullTypeName == contextViewModel.FullTypeName))
            {
               foreach (ProcessConfigurationTypeModel actionType in configurationModel.ActionTypes.Where(cur => cur.FullTypeName == contextViewModel.FullTypeName))
               {
                  actionType.SetIsUsed(false);
               }
            }
            // Only the list for the deleted action's invoke type is refreshed. With
            // InvokeType.TransitionAction, none is refreshed.
            switch (contextViewModel.InvokeType)
            {
               case EntityComponent.EntityEnums.InvokeType.EntryStateAction:
                  configurationModel.RefreshEntryActions();
                  break;
               case EntityComponent.EntityEnums.InvokeType.StateAction:
                  configurationModel.RefreshStateActions(); 
                  break;
               case EntityComponent.EntityEnums.InvokeType.ExitStateAction:
                  configurationModel.RefreshExitActions();
                  break;
            }
         }
      }
   }
}
