/*
 * A create command that makes activities under a project. The two-argument Execute forwards to the
 * three-argument one with a null callback. That overload builds the dialog through
 * ActivityDialogQueryService, stores the callback on the dialog model and shows the dialog.
 * Redirection and availability depend on DevianceContextEntityId, create access on the entity and
 * the workspace menu's right to create activities.
 */
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(1400), CommandCreatingTypes(typeof(Activity))]
   [GenericeCommandForEntityType(typeof(Project))]
   public class ProjectCommandsCreateActivityCommand : GenericCreateViewWithDialogCmd<ActivityDialogModel>
   {
      public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
      {
         // Redirection is decided by the context view model extension from the deviance context,
         // the type key "Activity" and whether modifier keys are held.
         return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "Activity", areModifierKeysPressed, out redirectionCommand);
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }
      
      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // A null callback means no extra action runs on the created view model.
         Execute(contextViewModel, contextView, null);
      }

      public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
      {
         ActivityDialogModel dialogModel = InitDialog(contextViewModel);
         // The callback travels on the dialog model, so it is the dialog, not this command, that
         // applies it to the result.
         dialogModel.ProcessResultAction = processResultAction;
         
         ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
      }

      public override ActivityDialogModel InitDialog(ViewModel contextViewModel)
      {
         // DevianceContextEntityId is passed so the dialog is built for the same context that
         // redirection checks.
         var dialogModel = ActivityDialogQueryService.InitActivityDialogModel(contextViewModel, DevianceContextEntityId);
         return dialogModel;
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         // A null context returns false before the base check runs.
         if (contextViewModel == null) return false;
         // All three conditions must hold: the base check, create access on the context entity,
         // and the workspace menu allowing activities of any sub-stereotype (null is passed).
         return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
                ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", null);
      }

      // Inline Editing in Gantt View will always use the default Command, which might be redirected.
      // This leads to the issue, that InlineEditing is always disabled, even if the redirected Command is available.
      // CreateRow should always use the default command!
      public override bool IsAvailableOnReferencesControl => false;
   }
}
