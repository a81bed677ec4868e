/*
 * Adds a read-access command on package diagrams that shows a diagram selection dialog. Execute
 * first obtains the dialog model from OpenDiagramsService using the command's
 * DevianceContextEntityId. ShowView then displays it with a callback that removes the model from
 * the view model factory when the dialog closes, whatever the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.RiaFramework.RiaAccessScopes;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(700)]
   [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   public class PackageDiagramCommandsGotoDiagramsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand {
      public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView) {
         // Querying and showing are split into two steps, so the query can be reused without
         // opening a dialog.
         SelectDiagramsDialogModel m = this.QueryViewModelToProceed(contextViewModel);
         this.ShowView(m);
      }
      /// <summary>
      /// This method is public and only queries the service, so callers can obtain the dialog model
      /// without showing it.
      /// </summary>
      public SelectDiagramsDialogModel QueryViewModelToProceed(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel) {
         return OpenDiagramsService.QueryDialog(contextViewModel, this.DevianceContextEntityId);
      }
      private void ShowView(SelectDiagramsDialogModel viewModelToShow) {
         // A null model means there is nothing to show, so the command ends without any dialog.
         if(viewModelToShow == null) {
            return;
         }
         // The two middle arguments are passed as null, and the last argument is the callback that
         // receives the dialog result.
         Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowDialog(
            viewModelToShow, 
            null, 
            null, 
            delegate (Ixtevo.RiaFramework.RiaViewModel.DialogResult result){
               // The callback ignores the result and always removes the model, so the instance
               // does not stay in the factory after the dialog closes.
               ViewModelFactory.RemoveViewModelInstanceFromFactory(
                  viewModelToShow,
                  true);
               return;
            });
      }
   }
}
