/*
 * Provides the delete command for a use-case-diagram satisfies-requirement link. The confirmation
 * caption and question come from localized text, with English fallbacks when the lookup result
 * starts with "@". Deletion goes to the satisfies relationship behind the link rather than to the
 * link view model. Execution, can-execute and the async choice are left unchanged to the base
 * class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(2200)]
   public class UseCaseDiagramSatisfiesReqLinkViewDeleteCommand : DeleteViewCmd<UseCaseDiagramSatisfiesReqLinkViewModel>
   {
      protected override bool GetExecuteAsync(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }
      protected override string GetConfirmCaption(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("UseCaseDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmCaption");

         // A localized value starting with "@" is replaced by "Delete element".
         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("UseCaseDiagramSatisfiesReqLinkViewDeleteCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";

         // With the fallback text and a relationship named "U1", this gives "Are you sure you want
         // to delete U1?".
         return string.Format(localizedString, contextViewModel.SatisfiesReqRship.Name);
      }
      public override void Execute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      /// <summary>
      /// Deletes SatisfiesReqRship and forwards the async flag exactly as received.
      /// </summary>
      public override void DeleteViewModel(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, bool executeAsync)
      {
         ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship, executeAsync);
      }
   }
}
