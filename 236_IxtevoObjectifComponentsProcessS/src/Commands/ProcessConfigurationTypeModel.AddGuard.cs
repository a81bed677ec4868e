/*
 * Adds a guard of the selected guard type to the transition configuration that owns the type
 * model, with write access required. CanExecute checks only for a non-null model and the
 * AllowMultiple or not IsUsed rule, not the parent type. Execute acts only when the parent is a
 * ProcessTransitionConfigurationModel. Guards get no Position and no list refresh.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
   [CommandPosition(1100)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class ProcessConfigurationTypeAddGuardCommand : ViewModelCommand<ProcessConfigurationTypeModel>
   {
      public override bool CanExecute(ProcessConfigurationTypeModel contextViewModel)
      {
         if (contextViewModel == null)
            return false;

         return contextViewModel.AllowMultiple || !contextViewModel.IsUsed;
      }

      public override void Execute(ProcessConfigurationTypeModel contextViewModel, object contextView)
      {
         if (contextViewModel.ParentViewModel is ProcessTransitionConfigurationModel)
         {
            ProcessTransitionConfigurationModel transitionConfigurationModel = contextViewModel.ParentViewModel as ProcessTransitionConfigurationModel;
            // The guard receives the Clone result, kept apart from the type entry that is marked
            // used below.
            ProcessConfigurationTypeModel guardTypeModel = contextViewModel.Clone() as ProcessConfigurationTypeModel;
            contextViewModel.SetIsUsed(true);
            ProcessGuardViewModel createdGuard = transitionConfigurationModel.CreateItemInGuards(true);
            createdGuard.XmlConfiguration = string.Empty;
            createdGuard.GuardType = guardTypeModel;
            createdGuard.FullTypeName = guardTypeModel.FullTypeName;
         }
      }
   }
}
