/*
 * Gives part node entities a read-access command that asks BlockOpenDiagramsService for a
 * diagram-selection dialog model keyed by the context entity and displays it. If no model is
 * returned, nothing is displayed. Once the dialog closes, the model is dropped from the view-model
 * factory.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{

  [CommandPosition(0)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class PartNodeCommandsGotoDiagramsCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The query and the display are separate steps, so the query can also be used without
      // opening a window.
      SelectDiagramsDialogModel viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
      ShowView(viewModelToShow);
    }

    public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
    }

    private void ShowView(SelectDiagramsDialogModel viewModelToShow)
    {
      // A null result from the service ends the command quietly.
      if (viewModelToShow == null)
      {
        return;
      }
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
        delegate (DialogResult result)
        {
          // The dialog result is ignored, and the instance is always removed from the factory when
          // the dialog ends.
          ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        });
    }
  }
}
