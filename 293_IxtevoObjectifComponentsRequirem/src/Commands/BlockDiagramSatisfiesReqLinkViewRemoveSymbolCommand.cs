/*
 * Provides a popup-flagged remove-symbol command for a block-diagram satisfies-requirement link.
 * Its confirmation caption and question come from localized text and fall back to English when the
 * lookup result starts with "@". Unlike the delete command for the same link, it does not override
 * DeleteViewModel, so the base class decides what is removed. Execution, the async choice and
 * can-execute all pass straight to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(2300)]
   [PopupCommand]
   public class BlockDiagramSatisfiesReqLinkViewRemoveSymbolCommand : DeleteViewCmd<BlockDiagramSatisfiesReqLinkViewModel>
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
         var localizedString = LocalizationService.Localize("BlockDiagramSatisfiesReqLinkViewRemoveSymbolCommand_ConfirmCaption");

         // The fallback caption is "Delete element", the same wording the delete command uses.
         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("BlockDiagramSatisfiesReqLinkViewRemoveSymbolCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";

         // The relationship name fills {0}; with the fallback text and a name "R1", the question
         // reads "Are you sure you want to delete R1?".
         return string.Format(localizedString, contextViewModel.SatisfiesReqRship.Name);
      }

      public override void Execute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }
   }
}
