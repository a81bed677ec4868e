/*
 * Lets the user open diagrams showing an owning stakeholder. A diagram-selection dialog is queried
 * for SourceStakeholderId and shown, if one is returned. After an OK close with an opened diagram,
 * that diagram is stored on the parent goal dialog. The dialog model is then removed from the
 * factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(700)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class OwningStakeholdersViewGotoDiagramsCommand
    : ViewModelCommand<OwningStakeholdersViewModel>
  {
    public override void Execute(OwningStakeholdersViewModel contextViewModel, object contextView)
    {
      var viewModelToShow = QueryViewModelToProceed(contextViewModel);
      ShowView(contextViewModel, viewModelToShow);
    }

    public SelectDiagramsDialogModel QueryViewModelToProceed(OwningStakeholdersViewModel contextViewModel)
    {
      // A null result is treated as nothing to show.
      return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceStakeholderId);
    }

    private void ShowView(OwningStakeholdersViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
    {
      // No dialog is shown without a model.
      if (viewModelToShow == null)
        return;

      // The callback keeps the context and the dialog model so the result can be applied on close.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                                                    result => OnDialogClosed(contextViewModel, viewModelToShow, result));
    }

    private void OnDialogClosed(OwningStakeholdersViewModel contextViewModel,
                                SelectDiagramsDialogModel viewModelToShow,
                                DialogResult dialogResult)
    {
      // The parent is cast directly to GoalDialogModel, so this entry is assumed to live inside a
      // goal dialog.
      if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
      {
        var goalDialogModel = (GoalDialogModel)contextViewModel.ParentViewModel;
        goalDialogModel.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
      }

      // Cleanup happens for every dialog result.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
    }
  }
}
