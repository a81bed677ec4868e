/*
 * Adds a new exit action of the selected action type to the state configuration that owns the type
 * model, with write access required. Execute follows the same order as the other add commands: it
 * clones the type, marks the original used and creates the action in Actions. It then sets
 * InvokeType, an empty XmlConfiguration, Position, ActionType and FullTypeName, and finally
 * refreshes the exit list.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(1000)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessConfigurationTypeAddExitActionCommand : ViewModelCommand<ProcessConfigurationTypeModel>
   {
      public override bool CanExecute(ProcessConfigurationTypeModel contextViewModel)
      {
         if (contextViewModel == null || !(contextViewModel.ParentViewModel is ProcessStateConfigurationModel))
            return false;

         return contextViewModel.AllowMultiple || !contextViewModel.IsUsed;
      }

      public override void Execute(ProcessConfigurationTypeModel contextViewModel, object contextView)
      {
         if (contextViewModel.ParentViewModel is ProcessStateConfigurationModel)
         {
            ProcessStateConfigurationModel configurationModel = contextViewModel.ParentViewModel as ProcessStateConfigurationModel;
            // The clone goes to the new action, while the original entry in the parent's
            // ActionTypes is the one flagged as used.
            ProcessConfigurationTypeModel actionTypeModel = contextViewModel.Clone() as ProcessConfigurationTypeModel;
            contextViewModel.SetIsUsed(true);
            ProcessActionViewModel createdAction = configurationModel.CreateItemInActions(true);
            createdAction.InvokeType = EntityComponent.EntityEnums.InvokeType.ExitStateAction;
            createdAction.XmlConfiguration = string.Empty;
            // Position is ExitActions.Count, read before RefreshExitActions runs; the delete
            // command later shifts higher positions down.
            createdAction.Position = configurationModel.ExitActions.Count;
            createdAction.ActionType = actionTypeModel;
            createdAction.FullTypeName = actionTypeModel.FullTypeName;
            configurationModel.RefreshExitActions();
         }
      }
   }
}
