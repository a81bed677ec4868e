/*
 * Opens read-only views of the goal, actor or use case linked to a goal, actor or use case view
 * model, one command per kind, each with its own menu position. Each Execute follows the same
 * order: set a wait cursor, build the target model through Init, and warn instead of opening when
 * a window for that model is already open. Otherwise it opens the model, and the finally block
 * resets the cursor on every path, including the early return. The actor and use case commands
 * also answer QueryViewModelToProceed with the same read-only model, or null when the linked id is
 * missing.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Opens the goal linked to the context view model read-only, unless that goal is only a stub
    /// for a deleted revision.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivingGoalViewOpenCommand: ViewModelCommand<DerivingGoalViewModel>
    {
        /// <inheritdoc />
        public override void Execute(DerivingGoalViewModel contextViewModel, object contextView)
        {
            // The cursor override is undone in the finally block below, so it is reset even when
            // Init throws or the already-open branch returns.
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

            try
            {
                ViewModel dialogModel = Init(contextViewModel, contextView);
                // Showing a second window for a model that is already open is refused; the user
                // gets a localized warning instead.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }
                // When the dialog reports a result, the callback removes the dialog model from the
                // view model factory.
                ViewModelService.ViewService.ShowDialog(dialogModel, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Builds the goal dialog model for the context's GoalId and marks it read-only.
        /// </summary>
        public ViewModel Init(DerivingGoalViewModel contextViewModel, object contextView)
        {
            // The goal dialog type is resolved by its assembly-qualified name at run time, and the
            // model is queried for the context's GoalId.
            ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDialogModel,GoalViewModels"), contextViewModel.GoalId);
            // IsReadOnly is set through reflection; if the type has no such property, the
            // null-conditional call skips it and the dialog stays editable.
            PropertyInfo property = dialogModel.GetType().GetProperty("IsReadOnly");
            property?.SetValue(dialogModel, true);
            return dialogModel;
        }

        /// <inheritdoc />
        public override bool CanExecute(DerivingGoalViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) return false;

            // The command is disabled only when GoalId is a RevisionEntityId flagged as a deleted
            // revision stub; any other id kind passes.
            return !(contextViewModel.GoalId is RevisionEntityId revisionEntityId && revisionEntityId.IsDeletedRevisionStub);
        }
    }

    /// <summary>
    /// Opens the actor linked to the context view model read-only, and supplies the same model when
    /// navigation asks for the next view.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CommunicatingActorViewOpenCommand: ProceedToNextViewCmd<CommunicatingActorViewModel, ActorDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(CommunicatingActorViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

            try
            {
                ActorDialogModel dialogModel = Init(contextViewModel, contextView);
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }
                ViewModelService.ViewService.ShowDialog(dialogModel, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Queries the actor dialog model for ActorId and marks it read-only before it is checked
        /// or shown.
        /// </summary>
        public ActorDialogModel Init(CommunicatingActorViewModel contextViewModel, object contextView)
        {
            ActorDialogModel dialogModel = ViewModelService.QueryViewModel<ActorDialogModel>(contextViewModel.ActorId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        /// <inheritdoc />
        public override ActorDialogModel QueryViewModelToProceed(CommunicatingActorViewModel contextViewModel)
        {
            // With no ActorId there is nothing to proceed to, so null is returned without touching
            // the cursor.
            if (contextViewModel.ActorId != null)
            {
                // The finally block resets the cursor even though the try block returns the model.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                try
                {
                    ActorDialogModel dialogModel = ViewModelService.QueryViewModel<ActorDialogModel>(contextViewModel.ActorId);
                    dialogModel.IsReadOnly = true;
                    return dialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
                
            }

            return null;
        }
    }

    /// <summary>
    /// Opens the linked use case read-only, showing it in a floating pane rather than a modal
    /// dialog.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DerivedUseCaseViewOpenCommand: ProceedToNextViewCmd<DerivedUseCaseViewModel, UseCaseDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(DerivedUseCaseViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);

            try
            {
                UseCaseDialogModel dialogModel = Init(contextViewModel, contextView);
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }
                // Unlike the goal and actor commands, the model is opened as a floating pane
                // through the WPF pane service, and no removal callback is registered here.
                WpfViewService.PaneService.OpenFloatingPane(dialogModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public UseCaseDialogModel Init(DerivedUseCaseViewModel contextViewModel, object contextView)
        {
            UseCaseDialogModel dialogModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        /// <inheritdoc />
        public override UseCaseDialogModel QueryViewModelToProceed(DerivedUseCaseViewModel contextViewModel)
        {
            // Returns null when UseCaseId is missing; otherwise it returns the same read-only
            // model that Init builds.
            if (contextViewModel.UseCaseId != null)
            {
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                try
                {
                    UseCaseDialogModel dialogModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);
                    dialogModel.IsReadOnly = true;
                    return dialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
                
            }

            return null;
        }
    }
}
