/*
 * Lets the user open diagrams that show an interesting requirement's target element. A
 * diagram-selection dialog is queried for TargetElementId and shown. When the dialog closes with
 * OK and a diagram was opened, that diagram is copied onto the context's parent view model. The
 * dialog model is then removed from the factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
  [CommandPosition(600)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class InterestingRequirementViewGotoDiagramsCommand
    : ViewModelCommand<InterestingRequirementViewModel>
  {
    public override void Execute(InterestingRequirementViewModel contextViewModel, object contextView)
    {
      var viewModelToShow = QueryViewModelToProceed(contextViewModel);
      ShowView(contextViewModel, viewModelToShow);
    }

    public SelectDiagramsDialogModel QueryViewModelToProceed(InterestingRequirementViewModel contextViewModel)
    {
      // May return null, which ShowView treats as nothing to show.
      return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetElementId);
    }

    private void ShowView(InterestingRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
    {
      // No dialog is shown when the query produced no model.
      if (viewModelToShow == null)
        return;

      // The close callback captures both the context and the dialog model, so OnDialogClosed can
      // update the parent and dispose of the dialog.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                                                    result => OnDialogClosed(contextViewModel, viewModelToShow, result));
    }

    private void OnDialogClosed(InterestingRequirementViewModel contextViewModel,
                                SelectDiagramsDialogModel viewModelToShow,
                                DialogResult dialogResult)
    {
      // The parent is set through reflection, so any parent type works as long as its runtime type
      // has a public LastOpenedDiagram property of a compatible type.
      if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
      {
        var parentViewModel = contextViewModel.ParentViewModel;
        var memberInfo = parentViewModel.GetType().GetProperty("LastOpenedDiagram");
        memberInfo.SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
      }

      // The dialog model leaves the factory whatever the result, including on cancel.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
    }
  }
}
