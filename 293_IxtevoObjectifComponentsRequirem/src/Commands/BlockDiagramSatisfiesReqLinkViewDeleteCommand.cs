/*
 * Provides the delete command for a block-diagram satisfies-requirement link. It builds the
 * confirmation caption and question from localized text, using English fallbacks when needed. The
 * deletion is sent to the relationship the link points to. Can-execute and the async choice come
 * unchanged from the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(2200)]
   public class BlockDiagramSatisfiesReqLinkViewDeleteCommand : DeleteViewCmd<BlockDiagramSatisfiesReqLinkViewModel>
   {
      protected override bool GetExecuteAsync(BlockDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }
      protected override string GetConfirmCaption(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("BlockDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmCaption");

         // A localized value that starts with "@" is replaced by the built-in English caption.
         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("BlockDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";

         // With the fallback text and a relationship named "R1", this gives "Are you sure you want
         // to delete R1?"; a null name formats as an empty string.
         return string.Format(localizedString, contextViewModel.SatisfiesReqRship.Name);
      }
      
      /// <summary>
      /// Deletes SatisfiesReqRship rather than the link view model passed in, and forwards the
      /// caller's async flag unchanged.
      /// </summary>
      public override void DeleteViewModel(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, bool executeAsync)
      {
         ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship, executeAsync);
      }
   }
}
