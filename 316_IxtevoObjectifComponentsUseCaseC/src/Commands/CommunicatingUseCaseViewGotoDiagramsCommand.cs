/*
 * Opens a diagram selection dialog for the row's use case. QueryViewModelToProceed asks
 * OpenDiagramsService for the dialog model, ShowView shows it, and OnDialogClosed runs as the
 * close callback. After OK, the diagram last opened there is stored on the parent actor dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
   [CommandPosition(1000)]
   [CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
   public class CommunicatingUseCaseViewGotoDiagramsCommand : ViewModelCommand<CommunicatingUseCaseViewModel>
   {
      public override void Execute(CommunicatingUseCaseViewModel contextViewModel, object contextView)
      {
         var viewModelToShow = QueryViewModelToProceed(contextViewModel);
         ShowView(contextViewModel, viewModelToShow);
      }

      public SelectDiagramsDialogModel QueryViewModelToProceed(CommunicatingUseCaseViewModel contextViewModel)
      {
         return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.UseCaseId);
      }

      private void ShowView(CommunicatingUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
      {
         // If the service returns no dialog model, nothing is shown and no callback is registered.
         if (viewModelToShow == null)
         {
            return;
         }

         ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (DialogResult result) =>
                                   {
                                      OnDialogClosed(contextViewModel, viewModelToShow, result);
                                   });
      }

      private void OnDialogClosed(CommunicatingUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
      {
         // The diagram is recorded only after OK with a diagram actually opened. The row's
         // ParentViewModel must be an ActorDialogModel, or the explicit cast throws.
         if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
         {
            ((ActorDialogModel) contextViewModel.ParentViewModel).LastOpenedDiagram =
               viewModelToShow.LastOpenedDiagram;
         }

         // The dialog model is removed from the factory whatever the dialog result was.
         ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
      }
   }
}
