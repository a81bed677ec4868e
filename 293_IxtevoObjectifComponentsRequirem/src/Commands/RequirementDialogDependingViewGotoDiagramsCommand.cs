/*
 * Opens a diagram selection dialog for the source requirement of a Depending entry. Execute
 * queries the dialog model from OpenDiagramsService and shows it. When the dialog closes with
 * Cancel, OnDialogClosed copies its last opened diagram to the parent requirement dialog. It then
 * removes the dialog model from the view model factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class RequirementDialogDependingViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogDependingViewModel>
    {
        public override void Execute(RequirementDialogDependingViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToProceed);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogDependingViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceRequirement.EntityId);
        }

        private void ShowView(RequirementDialogDependingViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // When the query returns null, no dialog is shown and nothing is removed from the
            // factory.
            if (viewModelToShow == null)
            {
                return;
            }

            // The result arrives through the callback. It captures both models so the close
            // handler can update the parent and release the dialog model.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(RequirementDialogDependingViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            if (dialogResult == DialogResult.Cancel)
            {
                // The entry's parent must be a RequirementDialogModel, or this cast throws.
                if (viewModelToShow.LastOpenedDiagram != null)
                {
                    ((RequirementDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
                }
            }
            // This runs for every dialog result, so the dialog model is released whether or not a
            // diagram was carried over.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
