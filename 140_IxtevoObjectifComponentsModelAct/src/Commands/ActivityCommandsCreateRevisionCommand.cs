/*
 * Command on model activities that creates a revision by calling the revision service's
 * CreateRevision operation, with input from a revision-info dialog. It needs only read access. The
 * outer Execute turns any exception escaping the base run into a localized error message box. The
 * inner Execute writes start and outcome to the output provider and rethrows, so a failure can be
 * both logged and reported to the user. CanExecute also requires that the session allows creating
 * revisions.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(500)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
   [CommandRequiredAccessRight(AccessKind.Read)]
   public class ActivityCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
   {
      #region Protected methods

      /// <summary>
      /// This service id and the OperationId below name the revision call this command is set up
      /// for.
      /// </summary>
      protected override string ModelServiceId
      {
         get
         {
            return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
         }
      }

      protected override string OperationId
      {
         get
         {
            return "CreateRevision";
         }
      }

      protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
      {
         // Only the context view model is listed for refresh after the revision is created; the
         // dialog model is not.
         return new List<ViewModel> { contextViewModel };
      }

      protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
      {
         bool result = base.GetExecuteAsync(contextViewModel, inputViewModel);
         return result;
      }

      #endregion Protected methods

      #region Public methods

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // The catch has no filter, so every exception from the base run ends here as a message
         // box and does not reach the caller.
         try
         {
            base.Execute(contextViewModel, contextView);
         }
         catch
         {
            string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
            string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
            ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
         }
      }

      /// <summary>
      /// Writes a start line to the output, then appends success or failure to it; on failure the
      /// exception is rethrown.
      /// </summary>
      public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
      {
         try
         {
            // The start message has to be added first, because both outcome branches append to the
            // last message. Any message added in between would get the outcome text instead.
            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
            ViewModel result = base.Execute(contextViewModel, dialogModel, executeAsync);
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            return result;
         }
         catch
         {
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            throw;
         }
      }

      #endregion Public methods

      public override bool CanExecute(ViewModel contextViewModel)
      {
         bool result = base.CanExecute(contextViewModel);
         // Short-circuit: the session info is cast and CreateRevisions is read only when the base
         // allows execution. If the session info is not an ObjectifSessionInfo, the cast throws.
         result = result && ((Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
         return result;
      }
   }
}
