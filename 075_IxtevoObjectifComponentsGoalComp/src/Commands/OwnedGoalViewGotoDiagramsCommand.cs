/*
 * Lets the user open diagrams containing an owned goal's target. A diagram-selection dialog is
 * queried for TargetGoalId and shown, if one is returned. On an OK close with an opened diagram,
 * that diagram is written onto the context's parent view model. The dialog model is then removed
 * from the factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(500)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class OwnedGoalViewGotoDiagramsCommand
    : ViewModelCommand<OwnedGoalViewModel>
  {
    public override void Execute(OwnedGoalViewModel contextViewModel, object contextView)
    {
      var viewModelToShow = QueryViewModelToProceed(contextViewModel);
      ShowView(contextViewModel, viewModelToShow);
    }

    public SelectDiagramsDialogModel QueryViewModelToProceed(OwnedGoalViewModel contextViewModel)
    {
      // A null result means there is no dialog to show.
      return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetGoalId);
    }

    private void ShowView(OwnedGoalViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
    {
      // Returns early when the query gave no dialog model.
      if (viewModelToShow == null)
        return;

      // The closing callback receives the dialog result along with the captured context and
      // dialog.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                                                    result => OnDialogClosed(contextViewModel, viewModelToShow, result));
    }

    private void OnDialogClosed(OwnedGoalViewModel contextViewModel,
                                SelectDiagramsDialogModel viewModelToShow,
                                DialogResult dialogResult)
    {
      // Reflection sets the parent's LastOpenedDiagram, so the parent's runtime type must expose
      // that public property.
      if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
      {
        var parentViewModel = contextViewModel.ParentViewModel;
        var memberInfo = parentViewModel.GetType().GetProperty("LastOpenedDiagram");
        memberInfo.SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
      }

      // Runs on every close, OK or not, so the dialog model does not stay in the factory.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
    }
  }
}
