/*
 * Adds an administrative command for IPackage entities that opens the element access right dialog
 * through the generic update-with-dialog base. It carries no required-access attribute. Both
 * enabling and visibility depend only on WorkspaceService.CurrentUserIsAdminInContext.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(1400)]
   [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
   public class PackageCommandsEditRightsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericUpdateViewWithDialogCmd<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementAccessRightDialogModel> {
      protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel, CoreComponent.CoreViewModels.ElementAccessRightDialogModel inputViewModel) {
         // Forwards unchanged, so the base chooses between synchronous and asynchronous execution.
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
         // Delegates to the base, which shows the dialog and applies the update.
         base.Execute(contextViewModel, contextView);
      }

      /// <summary>
      /// The base CanExecute is not consulted, so the admin test alone decides.
      /// </summary>
      public override bool CanExecute(ViewModel contextViewModel) {
         return WorkspaceService.CurrentUserIsAdminInContext();
      }

      /// <summary>
      /// Visibility reuses CanExecute, so a user who is not an admin in this context does not see
      /// the command at all.
      /// </summary>
      public override bool IsVisible(ViewModel contextViewModel) {
         return this.CanExecute(contextViewModel);
      }

      /// <summary>
      /// Returns true unconditionally, which flags the command as administrative.
      /// </summary>
      public override bool IsAdministrativeCommand {
         get {
            return true;
         }
      }
   }
}
