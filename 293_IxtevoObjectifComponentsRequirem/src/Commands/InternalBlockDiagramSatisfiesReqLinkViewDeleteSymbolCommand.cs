/*
 * Provides a popup-flagged delete-symbol command for an internal-block-diagram
 * satisfies-requirement link. It supplies a localized confirmation caption and question, with
 * English fallbacks when the lookup result starts with "@". It does not override DeleteViewModel
 * or change Execute, so the base class decides what is removed. Can-execute and the async choice
 * are also the base values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(1600)]
   [PopupCommand]
   public class InternalBlockDiagramSatisfiesReqLinkViewDeleteSymbolCommand : DeleteViewCmd<InternalBlockDiagramSatisfiesReqLinkViewModel>
   {
      protected override bool GetExecuteAsync(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }
      protected override string GetConfirmCaption(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("InternalBlockDiagramSatisfiesReqLinkViewDeleteSymbolCommand_ConfirmCaption");

         // A value that starts with "@" is replaced by the English caption "Delete element".
         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("InternalBlockDiagramSatisfiesReqLinkViewDeleteSymbolCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";

         // SatisfiesReqRship's name fills {0}; a name "S1" gives "Are you sure you want to delete
         // S1?".
         return string.Format(localizedString, contextViewModel.SatisfiesReqRship.Name);
      }

      public override void Execute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }
   }
}
