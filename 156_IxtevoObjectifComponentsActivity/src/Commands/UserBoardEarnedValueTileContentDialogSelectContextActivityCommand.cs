/*
 * Lets the user pick the context activity of an earned value tile dialog from the activities of
 * the dialog's project. Without a project id the command returns at once. Otherwise it opens a
 * project activity selection dialog. On confirmation it stores the picked activity, or it clears
 * the context when the selection is not an activity row. The selection dialog model is removed
 * from the factory whether or not the dialog was confirmed.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(500)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   public class UserBoardEarnedValueTileContentDialogSelectContextActivityCommand
      : ViewModelCommand<UserBoardEarnedValueTileContentDialogModel>
   {
      public override void Execute(
         UserBoardEarnedValueTileContentDialogModel contextViewModel,
         object contextView)
      {
         var projectId = contextViewModel.ProjectId;
         if (projectId == null)
         {
            return;
         }

         var selectActivityDialogModel =
            ViewModelService.QueryViewModel<SelectProjectActivityDialogModel>(projectId, 0);
         if (ViewModelService.ViewService.ShowDialog(selectActivityDialogModel, contextView))
         {
            var selectProjectActivityActivityViewModel = selectActivityDialogModel.SelectedElement as SelectProjectActivityActivityViewModel;
            if (selectProjectActivityActivityViewModel != null)
            {
               // The context is set only when it changes. EqualsIgnoreVersion compares the ids
               // without their version, so picking the activity that is already set leaves the
               // context untouched.
               if (contextViewModel.ContextActivityId == null ||
                   !contextViewModel.ContextActivityId.EqualsIgnoreVersion(selectProjectActivityActivityViewModel.EntityId))
               {
                  contextViewModel.SetContextActivity(selectProjectActivityActivityViewModel.EntityId,
                     selectProjectActivityActivityViewModel.Name);
               }
            }
            else
            {
               // A confirmed dialog whose selection is null or of another type clears the context
               // activity and sets an empty name.
               contextViewModel.SetContextActivity(null, string.Empty);
            }
         }
         // This line is reached after both OK and cancel, so the selection dialog model is
         // released in every case except an early return for a missing project.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(selectActivityDialogModel, true);
      }
   }
}
