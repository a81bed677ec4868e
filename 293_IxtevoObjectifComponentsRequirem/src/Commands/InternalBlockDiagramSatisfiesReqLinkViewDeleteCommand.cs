/*
 * Provides the delete command for an internal-block-diagram satisfies-requirement link. It builds
 * a localized confirmation caption and question, using English fallbacks when the lookup result
 * starts with "@". Execution is handled here rather than in the base class: after confirmation it
 * deletes the link's relationship. Can-execute and the async choice still come from the base
 * class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(1500)]
   public class InternalBlockDiagramSatisfiesReqLinkViewDeleteCommand : DeleteViewCmd<InternalBlockDiagramSatisfiesReqLinkViewModel>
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
         var localizedString = LocalizationService.Localize("InternalBlockDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmCaption");

         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("InternalBlockDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";

         return string.Format(localizedString, contextViewModel.SatisfiesReqRship.Name);
      }
      public override void Execute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         // Nothing is deleted when Confirm returns false. On true, the async flag is read from
         // GetExecuteAsync first, and the relationship is then deleted right here.
         if (Confirm(contextViewModel, contextView))
         {
            var executeAsync = GetExecuteAsync(contextViewModel);
               // This call deletes directly and does not go through the DeleteViewModel override
               // below, so a change to that override does not affect this path.
               ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship, executeAsync);
         }
      }

      /// <summary>
      /// Targets the same SatisfiesReqRship as Execute and passes the caller's async flag through
      /// unchanged.
      /// </summary>
      public override void DeleteViewModel(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, bool executeAsync)
      {
         ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship, executeAsync);
      }
   }
}
