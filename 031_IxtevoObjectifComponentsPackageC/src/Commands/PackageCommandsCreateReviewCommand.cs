/*
 * Registers a command for IPackage entities that creates the entity type named in its
 * creating-types attribute. It goes through the generic create-with-dialog base, with the dialog
 * model type given as the generic argument.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(1500)]
   [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
   [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
   public class PackageCommandsCreateReviewCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericCreateViewWithDialogCmd<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ReviewDialogModel> {
      /// <summary>
      /// Forwards to the base, so the base decides whether the create runs asynchronously.
      /// </summary>
      protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, ReviewDialogModel inputViewModel) {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      /// <summary>
      /// Execute also only delegates, so the base class handles the whole dialog and create flow.
      /// </summary>
      public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
         base.Execute(contextViewModel, contextView);
      }
   }
}
