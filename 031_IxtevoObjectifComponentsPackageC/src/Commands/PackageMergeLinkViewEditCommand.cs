/*
 * Edits a package merge link through PackageMergeLinkDialogModel. Execute queries the dialog model
 * at depth 0 from the link view and sets it read-only when its semantic element lacks write
 * access. It then shows the dialog and, on confirm, writes the changes back through
 * UpdateViewModelAndQueryResult. On both outcomes the dialog model is removed from the factory.
 * DefaultCommandExtension decides any redirection using the link's semantic element id.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(2500)]
   [CommandRequiredAccessRightAttribute(AccessKind.Read | AccessKind.Write)]
   public class PackageMergeLinkViewEditCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.UpdateViewWithDialogCmd<Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageMergeLinkViewModel, Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageMergeLinkDialogModel> {
      public override bool IsViewModelCommandRedirected(PackageMergeLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
         // The entity id passed is that of the link's SemanticElement, not of the view model.
         return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
      }

      public override void Execute(PackageMergeLinkViewModel contextViewModel, object contextView) {
         PackageMergeLinkDialogModel viewModelToUpdate = ViewModelService.QueryViewModel<PackageMergeLinkDialogModel>(contextViewModel, 0);
         // With no semantic element, the read-only state is left as the query returned it.
         if(viewModelToUpdate.SemanticElement != null) {
            // For example, HasWriteAccessKind false gives IsReadOnly true on the dialog.
            viewModelToUpdate.IsReadOnly = !viewModelToUpdate.SemanticElement.HasWriteAccessKind;
            // The element copies the dialog's flag, so the element and the dialog agree on
            // read-only state.
            viewModelToUpdate.SemanticElement.IsReadOnly = viewModelToUpdate.IsReadOnly;
         }
         if(ViewModelService.ViewService.ShowDialog(viewModelToUpdate, contextView)) {
            // The model is removed from the factory before the update runs, yet it is still passed
            // as the input to UpdateViewModelAndQueryResult.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToUpdate, true);
            bool executeAsync = this.GetExecuteAsync(contextViewModel, viewModelToUpdate);
            // The context link view model is the target of the update, and the dialog model
            // supplies the edited values.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, viewModelToUpdate, executeAsync);
         } else {
            // Cancelling only performs the cleanup, so no changes are written.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToUpdate, true);
         }
      }

      protected override bool GetExecuteAsync(PackageMergeLinkViewModel contextViewModel, PackageMergeLinkDialogModel inputViewModel) {
         // Forwards unchanged, so the base decides whether the update runs asynchronously.
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }
   }
}
