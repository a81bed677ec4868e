/*
 * Adds a new transition action of the selected action type to the transition configuration that
 * owns the type model, with write access required. CanExecute requires a
 * ProcessTransitionConfigurationModel parent and a type that allows multiple uses or is not used
 * yet. Execute marks the type used, creates the action with InvokeType.TransitionAction and fills
 * it. It then refreshes the transition's single Actions list.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(700)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessConfigurationTypeAddTransitionActionCommand : ViewModelCommand<ProcessConfigurationTypeModel>
   {
      public override bool CanExecute(ProcessConfigurationTypeModel contextViewModel)
      {
         if (contextViewModel == null || !(contextViewModel.ParentViewModel is ProcessTransitionConfigurationModel))
            return false;

         return contextViewModel.AllowMultiple || !contextViewModel.IsUsed;
      }

      public override void Execute(ProcessConfigurationTypeModel contextViewModel, object contextView)
      {
         if (contextViewModel.ParentViewModel is ProcessTransitionConfigurationModel)
         {
            ProcessTransitionConfigurationModel transitionConfigurationModel = contextViewModel.ParentViewModel as ProcessTransitionConfigurationModel;
            // The action keeps the Clone result, separate from the ActionTypes entry whose IsUsed
            // flag is set below.
            ProcessConfigurationTypeModel actionTypeModel = contextViewModel.Clone() as ProcessConfigurationTypeModel;
            contextViewModel.SetIsUsed(true);
            ProcessActionViewModel createdAction = transitionConfigurationModel.CreateItemInActions(true);
            createdAction.InvokeType = EntityComponent.EntityEnums.InvokeType.TransitionAction;
            createdAction.XmlConfiguration = string.Empty;
            // Position is the current Actions.Count, since a transition keeps all its actions in
            // one list; ProcessActionViewDeleteCommand renumbers these values when an earlier
            // action is removed.
            createdAction.Position = transitionConfigurationModel.Actions.Count;
            createdAction.ActionType = actionTypeModel;
            createdAction.FullTypeName = actionTypeModel.FullTypeName;
            transitionConfigurationModel.RefreshActions();
         }
      }
   }
}
