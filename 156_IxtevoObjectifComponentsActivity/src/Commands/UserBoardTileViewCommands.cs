/*
 * Handles tile content commands on a user board for two content kinds, earned value and
 * organization resource planning. Each kind has edit and delete commands on its content view, and
 * a create command offered on the tile itself. Every command resolves the UserBoardTileViewModel
 * and picks the view model that the configuration service should act on. It then calls that
 * service by operation name to query a dialog model, or to save or delete content. Dialog models
 * leave the factory as soon as the dialog closes, and the tile refreshes only after a confirmed
 * save or delete.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Constants = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   #region UserBoardTileEarnedValueViewCommands
   // EditUserBoardTileViewModel...
   [CommandPosition(800)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   [IsSessionContextIndependent]
   public class UserBoardTileEarnedValueViewEditCommand : ViewModelCommand<UserBoardTileEarnedValueViewModel>
   {
      public override void Execute(UserBoardTileEarnedValueViewModel contextViewModel, object contextView)
      {
         // Without a tile parent there is nothing to configure or refresh, so the command stops.
         var userBoardTileViewModel = contextViewModel.ParentViewModel as UserBoardTileViewModel;
         if (userBoardTileViewModel == null)
         {
            return;
         }
         var configurableViewModel = (ViewModel) contextViewModel;
         // The content view is the target only when its id already has the earned value content
         // entity type. For example, a content view whose EntityId is null, or has another type,
         // sends the tile to the service instead.
         if (contextViewModel.EntityId == null ||
             contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent")
         {
            configurableViewModel = userBoardTileViewModel;
         }
         // The named service operation builds the dialog model from the chosen target, and the
         // result is cast to the earned value dialog model type.
         var dialogModel = ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
            "QueryEditEarnedValueTileContentDialog",
            configurableViewModel, new List<ViewModel>(), new List<RiaFilter.Filter>(), true) as UserBoardEarnedValueTileContentDialogModel;
         var isOk = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
         // The dialog model is released as soon as the dialog closes, whatever the result. The
         // save below still receives this same instance in its list.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
         if (isOk)
         {
            // The save uses the same target as the query, and the edited dialog model goes in the
            // first list.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
               "SaveEarnedValueTileContentDialog",
               configurableViewModel, new List<ViewModel>{dialogModel}, new List<ViewModel>(), false);
            // Refresh runs only after a confirmed save, so a cancelled dialog leaves the tile as
            // it is.
            userBoardTileViewModel.RefreshUserBoardTile();
         }
      }
   }
   // DeleteUserBoardTileViewModel....
   [CommandPosition(900)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
   [IsSessionContextIndependent]
   public class UserBoardTileEarnedValueViewDeleteCommand : DeleteViewCmd<UserBoardTileEarnedValueViewModel>
   {
      /// <summary>
      /// These two overrides only forward to the base class and change no behaviour.
      /// </summary>
      protected override bool GetExecuteAsync(UserBoardTileEarnedValueViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(UserBoardTileEarnedValueViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }

      /// <summary>
      /// The caption and question keys are shared by both delete commands in this file.
      /// </summary>
      protected override string GetConfirmCaption(UserBoardTileEarnedValueViewModel contextViewModel, object contextView)
      {
         return LocalizationService.Localize("UserBoardTileContent_ConfirmCaption");
      }

      protected override string GetConfirmQuestion(UserBoardTileEarnedValueViewModel contextViewModel, object contextView)
      {
         return LocalizationService.Localize("UserBoardTileContent_ConfirmQuestion");
      }

      /// <summary>
      /// The tile and target are resolved the same way as in the edit command. Instead of an
      /// editing dialog, the user gets a confirmation prompt.
      /// </summary>
      public override void Execute(UserBoardTileEarnedValueViewModel contextViewModel, object contextView)
      {
         var userBoardTileViewModel = contextViewModel.ParentViewModel as UserBoardTileViewModel;
         if (userBoardTileViewModel == null)
         {
            return;
         }
         var configurableViewModel = (ViewModel) contextViewModel;
         if (contextViewModel.EntityId == null ||
             contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent")
         {
            configurableViewModel = userBoardTileViewModel;
         }
         // The texts come through the overridable getters, so an override of those getters also
         // changes this prompt.
         var confirmQuestion = GetConfirmQuestion(contextViewModel, contextView);
         var confirmCaption = GetConfirmCaption(contextViewModel, contextView);
         if (ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView))
         {
            // The delete operation runs only after the user confirms. It gets the chosen target
            // and two empty lists, and the tile is refreshed afterwards.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
               "DeleteEarnedValueTileContent",
               configurableViewModel, new List<ViewModel>(), new List<ViewModel>(), false);
            userBoardTileViewModel.RefreshUserBoardTile();
         }
      }
   }
   #endregion     

    #region UserBoardTileOrganizationResourcePlanningViewCommands
    // EditUserBoardTileViewModel...
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UserBoardTileOrganizationResourcePlanningViewEditCommand : ViewModelCommand<UserBoardTileOrganizationResourcePlanningViewModel>
    {
        /// <summary>
        /// Follows the same flow as the earned value edit, with the organization resource planning
        /// entity type, dialog type and service operations.
        /// </summary>
        public override void Execute(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel, object contextView)
        {
            var userBoardTileViewModel = contextViewModel.ParentViewModel as UserBoardTileViewModel;
            if (userBoardTileViewModel == null)
            {
                return;
            }
            var configurableViewModel = (ViewModel)contextViewModel;
            // The content view is the target only for an id of the organization resource planning
            // content entity type. A null id or any other type falls back to the tile.
            if (contextViewModel.EntityId == null ||
                contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent")
            {
                configurableViewModel = userBoardTileViewModel;
            }
            var dialogModel = ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
               "QueryEditOrganizationResourcePlanningTileContentDialog",
               configurableViewModel, new List<ViewModel>(), new List<RiaFilter.Filter>(), true) as UserBoardOrganizationResourcePlanningTileContentDialogModel;
            var isOk = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            // The dialog model is released before the save whether the user confirmed or
            // cancelled. The save still uses this instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            if (isOk)
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
                   "SaveOrganizationResourcePlanningTileContentDialog",
                   configurableViewModel, new List<ViewModel> { dialogModel }, new List<ViewModel>(), false);
                // A cancelled dialog skips both the save and the refresh.
                userBoardTileViewModel.RefreshUserBoardTile();
            }
        }
    }
    // DeleteUserBoardTileViewModel....
    [CommandPosition(400)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
    [IsSessionContextIndependent]
    public class UserBoardTileOrganizationResourcePlanningViewDeleteCommand : DeleteViewCmd<UserBoardTileOrganizationResourcePlanningViewModel>
    {
        /// <summary>
        /// Both overrides only pass through to the base implementation.
        /// </summary>
        protected override bool GetExecuteAsync(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("UserBoardTileContent_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel, object contextView)
        {
            return LocalizationService.Localize("UserBoardTileContent_ConfirmQuestion");
        }

        /// <summary>
        /// Mirrors the earned value delete, with the organization resource planning type check and
        /// delete operation.
        /// </summary>
        public override void Execute(UserBoardTileOrganizationResourcePlanningViewModel contextViewModel, object contextView)
        {
            var userBoardTileViewModel = contextViewModel.ParentViewModel as UserBoardTileViewModel;
            if (userBoardTileViewModel == null)
            {
                return;
            }
            var configurableViewModel = (ViewModel)contextViewModel;
            if (contextViewModel.EntityId == null ||
                contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent")
            {
                configurableViewModel = userBoardTileViewModel;
            }
            var confirmQuestion = GetConfirmQuestion(contextViewModel, contextView);
            var confirmCaption = GetConfirmCaption(contextViewModel, contextView);
            // Declining the prompt skips both the delete call and the tile refresh.
            if (ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView))
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
                   "DeleteOrganizationResourcePlanningTileContent",
                   configurableViewModel, new List<ViewModel>(), new List<ViewModel>(), false);
                userBoardTileViewModel.RefreshUserBoardTile();
            }
        }
    }
    #endregion 


   /// <summary>
   /// The command is bound by name to UserBoardTileViewModel, so it appears on the tile itself and
   /// takes the general ViewModel type.
   /// </summary>
   [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardTileViewModel")]
   [CommandPosition(100)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
   [IsSessionContextIndependent]
   public class UserBoardTileViewExtensionCreateEarnedValueTileContentCommand : ViewModelCommand<ViewModel>
   {
      public override bool CanExecute(ViewModel contextViewModel)
      {
         var userBoardTileViewModel = contextViewModel as UserBoardTileViewModel;
         if (userBoardTileViewModel == null)
         {
            return false;
         }
         // The command is enabled only for a tile whose ContentKind is neither None nor Legacy.
         // Any other view model type disables it.
         return userBoardTileViewModel.ContentKind != Constants.UserBoardTileContentKind.None &&
                 userBoardTileViewModel.ContentKind != Constants.UserBoardTileContentKind.Legacy;
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         var userBoardTileViewModel = contextViewModel as UserBoardTileViewModel;
         if (userBoardTileViewModel == null)
         {
            return;
         }
         // Unlike the edit command, the tile is always the target and the create query is used.
         // The save operation is the same one the earned value edit command calls.
         var dialogModel =
              ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
                 "QueryCreateEarnedValueTileContentDialog",
                 userBoardTileViewModel, new List<ViewModel>(), new List<RiaFilter.Filter>(), true) as UserBoardEarnedValueTileContentDialogModel;
         var isOk = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
         ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
         // The dialog model is already out of the factory here. Saving and refreshing happen only
         // on OK.
         if (isOk)
         {
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
               "SaveEarnedValueTileContentDialog",
               userBoardTileViewModel, new List<ViewModel> { dialogModel }, new List<ViewModel>(), false);
            userBoardTileViewModel.RefreshUserBoardTile();
         }
      }
   }


    /// <summary>
    /// Same pattern as the earned value create command, but with the opposite availability rule.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.UserBoardTileViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Delete)]
    [IsSessionContextIndependent]
    public class UserBoardTileViewExtensionCreateOrganizationResourcePlanningTileContentCommand : ViewModelCommand<ViewModel>
    {
        public override bool CanExecute(ViewModel contextViewModel)
        {
            var userBoardTileViewModel = contextViewModel as UserBoardTileViewModel;
            if (userBoardTileViewModel == null)
            {
                return false;
            }
            // The command is enabled only when ContentKind is None or Legacy, the exact complement
            // of the earned value create rule. For any tile, exactly one of the two create
            // commands can run.
            return userBoardTileViewModel.ContentKind == Constants.UserBoardTileContentKind.None ||
                    userBoardTileViewModel.ContentKind == Constants.UserBoardTileContentKind.Legacy;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var userBoardTileViewModel = contextViewModel as UserBoardTileViewModel;
            if (userBoardTileViewModel == null)
            {
                return;
            }
            // The tile itself is the target, and the create query is paired with the same save
            // operation the organization resource planning edit command uses.
            var dialogModel =
                 ViewModelService.QueryViewModel("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
                    "QueryCreateOrganizationResourcePlanningTileContentDialog",
                    userBoardTileViewModel, new List<ViewModel>(), new List<RiaFilter.Filter>(), true) as UserBoardOrganizationResourcePlanningTileContentDialogModel;
            var isOk = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            if (isOk)
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserBoardTileConfigurationService",
                   "SaveOrganizationResourcePlanningTileContentDialog",
                   userBoardTileViewModel, new List<ViewModel> { dialogModel }, new List<ViewModel>(), false);
                // Refresh follows only a confirmed save, after the dialog model has already been
                // released.
                userBoardTileViewModel.RefreshUserBoardTile();
            }
        }
    }
}
