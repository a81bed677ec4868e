/*
 * Shows a dialog listing the diagrams of a class diagram entity. Execute gets the dialog model
 * from OpenDiagramsService, and ShowView displays it. The model is removed from the view-model
 * factory once the dialog closes.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(700)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ClassDiagramCommandsGotoDiagramsCommand : GenericViewModelCommand
  {
    #region Public Methods
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
      ShowView(viewModelToShow);
    }

    public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      // Public so the dialog model can be obtained without showing it; ShowView tolerates a null
      // result.
      return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
    }
    #endregion Public Methods

    private void ShowView(SelectDiagramsDialogModel viewModelToShow)
    {
      // A null dialog model leaves nothing to show, so no dialog opens.
      if (viewModelToShow == null)
      {
        return;
      }

      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
        {
          // The close callback ignores the dialog result and always removes the model from the
          // factory.
          ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        });
    }
  }
}
