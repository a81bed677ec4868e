/*
 * Provides the delete command for a goal-derived requirement link. The confirmation caption and
 * question come from localized text, with English fallbacks when the lookup result starts with
 * "@". Deletion is sent to the goal-derive relationship behind the link, not to the link view
 * model itself. Execution, can-execute and the async choice go unchanged to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
   [CommandPosition(1900)]
   public class GoalDerivedReqLinkViewDeleteCommand : DeleteViewCmd<GoalDerivedReqLinkViewModel>
   {
      protected override bool GetExecuteAsync(GoalDerivedReqLinkViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(GoalDerivedReqLinkViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }
      protected override string GetConfirmCaption(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("GoalDerivedReqLinkViewDeleteCommand_ConfirmCaption");

         // Any localized value that begins with "@" falls back to "Delete element".
         if (localizedString.StartsWith("@"))
            localizedString = "Delete element";

         return localizedString;
      }

      protected override string GetConfirmQuestion(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
      {
         var localizedString = LocalizationService.Localize("GoalDerivedReqLinkViewDeleteCommand_ConfirmQuestion");

         if (localizedString.StartsWith("@"))
            localizedString = "Are you sure you want to delete {0}?";
         
         // The name comes from GoalDeriveReqRshp; a relationship named "G1" gives "Are you sure
         // you want to delete G1?" with the fallback text.
         return string.Format(localizedString, contextViewModel.GoalDeriveReqRshp.Name);
      }
      public override void Execute(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }
      
      /// <summary>
      /// The target is the relationship, together with the async flag the base flow supplies.
      /// </summary>
      public override void DeleteViewModel(GoalDerivedReqLinkViewModel contextViewModel, bool executeAsync)
      {
         ViewModelService.DeleteViewModel(contextViewModel.GoalDeriveReqRshp, executeAsync);
      }
   }
}
