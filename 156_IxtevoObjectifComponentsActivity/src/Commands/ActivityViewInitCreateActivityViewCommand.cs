/*
 * Creates the inline "create activity" view model on an ActivityViewModel and marks it as the view
 * to focus in the project plan. The command is a no-op when there is no context, a create view
 * already exists, or CanInitCreateActivityViewModel is false. CanExecute applies the same three
 * conditions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [IsSessionContextIndependent()]
   [CommandPosition(7600)]
   [CommandRequiredAccessRight(AccessKind.None)]
   public class ActivityViewInitCreateActivityViewCommand : ViewModelCommand<ActivityViewModel>
   {
      public override void Execute(ActivityViewModel contextViewModel, object contextView)
      {
         // The guard stops a second create view from replacing an existing one.
         if (contextViewModel == null || contextViewModel.CreateActivityViewModel != null || contextViewModel.CanInitCreateActivityViewModel == false)
         {
            return;
         }

         contextViewModel.InitCreateActivityViewModel();

         // InitCreateActivityViewModel may still leave the property null. Focus is set only when a
         // view model was actually created.
         if (contextViewModel.CreateActivityViewModel != null)
         {
            contextViewModel.ProjectPlanView.InstanceIdOfCreateActivityViewToFocus = contextViewModel.CreateActivityViewModel.InstanceId;
         }
      }
      public override bool CanExecute(ActivityViewModel contextViewModel)
      {
         if (contextViewModel == null)
         {
            return false;
         }

         if (contextViewModel.CreateActivityViewModel != null)
         {
            return false;
         }

         return contextViewModel.CanInitCreateActivityViewModel;
      }
   }
}
