/*
 * Lets a user pick among the diagrams that reference a derived use case and remembers the diagram
 * last opened from that picker. Execute gets the selection dialog from the open-diagrams service
 * using the use case id and shows it. When the dialog closes, its last opened diagram may be
 * copied to the parent view model, and the dialog model is removed from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  /// Command to show referencing diagrams of the Use Case.
  /// </summary>
  [CommandPosition(400)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  public class DerivedUseCaseViewGotoDiagramsCommand : ViewModelCommand<DerivedUseCaseViewModel>
  {
    /// <inherited />
    public override void Execute(DerivedUseCaseViewModel contextViewModel, object contextView)
    {
      var viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
      ShowView(contextViewModel, viewModelToShow);
    }

    /// <summary>
    /// Queries the view model to proceed.
    /// </summary>
    /// <param name="contextViewModel">The context view model.</param>
    public SelectDiagramsDialogModel QueryViewModelToProceed(DerivedUseCaseViewModel contextViewModel)
    {
      return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.UseCaseId);
    }

    private void ShowView(DerivedUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
    {
      // A null result from the service means there is no dialog to show, so the command ends here.
      if (viewModelToShow == null)
        return;
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
    }
    
    private void OnDialogClosed(DerivedUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
    {
      // The diagram is copied only when the dialog ends with Cancel and a diagram was opened from
      // it. The parent is written by reflection, so it must have a public LastOpenedDiagram
      // property; if it has none, GetProperty returns null and the SetValue call throws.
      if (dialogResult == DialogResult.Cancel && viewModelToShow.LastOpenedDiagram != null)
      {
        contextViewModel.ParentViewModel
          .GetType()
          .GetProperty(nameof(UseCaseDialogModel.LastOpenedDiagram))
          .SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
      }
      // Runs for every result, whether or not a diagram was copied.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
    }
  }
}
