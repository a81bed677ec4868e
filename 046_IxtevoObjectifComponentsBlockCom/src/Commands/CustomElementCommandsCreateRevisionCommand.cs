/*
 * Offers a custom-element command that opens a revision-info dialog and runs the "CreateRevision"
 * operation of the revision service, refreshing only the context view model. The dialog-level
 * Execute writes a start line to the output provider and then appends a success or failure note,
 * rethrowing on failure. The view-level Execute catches any exception from the base flow and shows
 * a localized error box instead of letting it escape. The command is offered only when the base
 * checks pass and the session allows creating revisions.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
   using System;

   [CommandPosition(500)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
   [CommandRequiredAccessRight(AccessKind.Write)]
   public class CustomElementCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
   {
      protected override string ModelServiceId
      {
         get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
      }

      protected override string OperationId
      {
         get { return "CreateRevision"; }
      }

      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
      {
         // Only the element the command was invoked on is refreshed after the operation; no parent
         // or sibling view models are listed.
         return new List<ViewModel>() { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
      {
         // Adds nothing to the base decision on whether to run asynchronously.
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         try
         {
            // Any exception from the base flow is caught here and not rethrown, so callers of this
            // overload never see a failure, only the message box.
            base.Execute(contextViewModel, contextView);
         }
         catch (Exception)
         {
            string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
            string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");

            ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
         }
      }

      public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
      {
         try
         {
            // The start message must be written before the call, because both outcome notes use
            // AddToLastMessage and attach to whatever line was added last.
            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
            var result = base.Execute(contextViewModel, dialogModel, executeAsync);
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

            return result;
         }
         catch (Exception)
         {
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            // Rethrowing after the failure note lets the exception reach the caller with its
            // original stack.
            throw;
         }
      }

      /// <summary>
      /// Returns whether the command can be executed for the specified <paramref name="contextViewModel"/>.
      /// </summary>
      /// <param name="contextViewModel">The view model for which the command should be checked.</param>
      /// <returns>True if the command can be executed for the specified <paramref name="contextViewModel"/>, otherwise false.</returns>
      public override bool CanExecute(ViewModel contextViewModel)
      {
         // The session info is cast to ObjectifSessionInfo, which throws if it is another type;
         // with && the flag is read only after the base check passes.
         return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
      }
   }
}
