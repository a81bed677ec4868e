/*
 * Deletes, after confirmation, the package merge behind a merge link view. The caption and
 * question come from LocalizationService under keys built from the class name, and a result
 * starting with "@" is replaced by fixed English text. Execute calls Confirm, which uses these
 * texts, then deletes contextViewModel.PackageMerge rather than the link view model itself.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(2600)]
   public class PackageMergeLinkViewDeleteCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.DeleteViewCmd<Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageMergeLinkViewModel> {
      protected override string GetConfirmCaption(PackageMergeLinkViewModel contextViewModel, object contextView) {
         // For example, the key built here is "PackageMergeLinkViewDeleteCommand_ConfirmCaption".
         string s = LocalizationService.Localize(nameof(PackageMergeLinkViewDeleteCommand) + "_ConfirmCaption");
         // Any localized text that begins with @ is replaced by the fixed caption.
         if(s.StartsWith("@")) {
            s = "Delete element";
         }
         return s;
      }

      protected override string GetConfirmQuestion(PackageMergeLinkViewModel contextViewModel, object contextView) {
         string s = LocalizationService.Localize(nameof(PackageMergeLinkViewDeleteCommand) + "_ConfirmQuestion");
         if(s.StartsWith("@")) {
            s = "Are you sure you want to delete {0}?";
         }
         // The {0} placeholder is filled with the merge's Name. For example, a merge named Core
         // gives "Are you sure you want to delete Core?".
         return String.Format(s, contextViewModel.PackageMerge.Name);
      }

      public override bool CanExecute(PackageMergeLinkViewModel contextViewModel) {
         // Forwards to the base rule, which adds no extra condition.
         return base.CanExecute(contextViewModel);
      }

      public override void Execute(PackageMergeLinkViewModel contextViewModel, object contextView) {
         // Nothing is deleted if the user declines. The async choice comes from GetExecuteAsync on
         // the link view model.
         if(this.Confirm(contextViewModel, contextView)) {
            bool executeAsync = this.GetExecuteAsync(contextViewModel);
            ViewModelService.DeleteViewModel(contextViewModel.PackageMerge, executeAsync);
         }
      }
   }
}
