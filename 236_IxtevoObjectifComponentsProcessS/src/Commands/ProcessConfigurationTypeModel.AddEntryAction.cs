/*
 * Adds a new entry action of the selected action type to the state configuration that owns the
 * type model, with write access required. CanExecute and Execute both require a
 * ProcessStateConfigurationModel parent. CanExecute also needs the type to allow multiple uses or
 * be unused. Execute marks the type used, creates and fills the action in the parent's Actions,
 * then refreshes the entry list.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(800)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessConfigurationTypeAddEntryActionCommand : ViewModelCommand<ProcessConfigurationTypeModel>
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
            // The action is given the Clone result rather than the list entry itself, and only the
            // list entry gets its IsUsed flag set next.
            ProcessConfigurationTypeModel actionTypeModel = contextViewModel.Clone() as ProcessConfigurationTypeModel;
            contextViewModel.SetIsUsed(true);
            ProcessActionViewModel createdAction = configurationModel.CreateItemInActions(true);
            createdAction.InvokeType = EntityComponent.EntityEnums.InvokeType.EntryStateAction;
            createdAction.XmlConfiguration = string.Empty;
            // Position is EntryActions.Count, read before RefreshEntryActions runs; the delete
            // command later lowers positions above a removed action.
            createdAction.Position = configurationModel.EntryActions.Count;
            createdAction.ActionType = actionTypeModel;
            createdAction.FullTypeName = actionTypeModel.FullTypeName;
            configurationModel.RefreshEntryActions();
         }
      }
   }
}
