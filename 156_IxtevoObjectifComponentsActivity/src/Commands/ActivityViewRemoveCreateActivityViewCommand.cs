/*
 * Discards the inline "create activity" view model of an ActivityViewModel. Execute does nothing
 * unless CanExecute holds, which requires a non-null context with a create view in place.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [IsSessionContextIndependent()]
   [CommandPosition(7700)]
   [CommandRequiredAccessRight(AccessKind.None)]
   public class ActivityViewRemoveCreateActivityViewCommand : ViewModelCommand<ActivityViewModel>
   {
      public override void Execute(ActivityViewModel contextViewModel, object contextView)
      {
         if (!CanExecute(contextViewModel))
         {
            return;
         }

         // The view model is only dereferenced here, with no further cleanup.
         contextViewModel.CreateActivityViewModel = null;
      }
      public override bool CanExecute(ActivityViewModel contextViewModel)
      {
         var result = contextViewModel?.CreateActivityViewModel != null;

         return result;
      }
   }
}
