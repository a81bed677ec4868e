/*
 * Opens the use case referenced by a row as a read-only UseCaseDialogModel. Execute gets it
 * through Init and opens it in a floating pane, or shows a localized warning if a pane for it is
 * already open. It sets a strong wait cursor, which the finally block resets even if opening
 * throws. QueryViewModelToProceed builds the same read-only model under a weak cursor override and
 * returns null when UseCaseId is null. CanExecute rejects rows whose id is a RevisionEntityId
 * marked as a deleted revision stub.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   [CommandPosition(1100)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
   public class CommunicatingUseCaseViewOpenCommand : ProceedToNextViewCmd<CommunicatingUseCaseViewModel, UseCaseDialogModel>
   {
      public override void Execute(CommunicatingUseCaseViewModel contextViewModel, object contextView)
      {
         ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(Ixtevo.RiaFramework.RiaViewModel.ViewModel));
         try
         {
            var viewModelToShow = Init(contextViewModel, contextView);

            // The already-open check comes first, so a second Execute on the same use case shows a
            // message instead of another pane.
            if (PaneService.IsPaneOpened(viewModelToShow, true))
            {
               string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
               string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
               ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
            }
            else
            {
               PaneService.OpenFloatingPane(viewModelToShow, false, null);
            }
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      public UseCaseDialogModel Init(CommunicatingUseCaseViewModel contextViewModel, object contextView)
      {
         var viewModelToShow =
            ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);

         // Read-only is set before the model is returned, so the opened pane cannot edit the use
         // case.
         viewModelToShow.IsReadOnly = true;

         return viewModelToShow;
      }

      public override UseCaseDialogModel
         QueryViewModelToProceed(CommunicatingUseCaseViewModel contextViewModel)
      {
         // With a null UseCaseId no query is made and the cursor is left untouched.
         if (contextViewModel.UseCaseId != null)
         {
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(Ixtevo.RiaFramework.RiaViewModel.ViewModel));
            try
            {
               var viewModel = ViewModelService.QueryViewModel<UseCaseDialogModel>(contextViewModel.UseCaseId);
               viewModel.IsReadOnly = true;
               return viewModel;
            }
            finally
            {
               ViewModelService.CursorService.ResetOverrideCursor();
            }
         }
         else
         {
            return null;
         }
      }

      public override bool CanExecute(CommunicatingUseCaseViewModel contextViewModel)
      {
         if (!base.CanExecute(contextViewModel))
         {
            return false;
         }

         // Ids that are not RevisionEntityId always pass. A revision id passes only when it is not
         // a deleted revision stub.
         var revisionEntityId = contextViewModel.UseCaseId as RiaFramework.RiaViewData.RevisionEntityId;
         return (revisionEntityId == null) || !revisionEntityId.IsDeletedRevisionStub;
      }
   }
}
