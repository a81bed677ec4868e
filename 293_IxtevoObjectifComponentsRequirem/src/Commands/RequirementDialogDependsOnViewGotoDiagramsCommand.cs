/*
 * Opens a diagram selection dialog for the target requirement of a DependsOn entry. Execute
 * queries the dialog model from OpenDiagramsService and shows it. When the dialog closes with
 * Cancel, its last opened diagram is copied to the parent requirement dialog, and the dialog model
 * is then removed from the view model factory. The command is hidden unless the target requirement
 * exists and belongs to the current session context.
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
    public class RequirementDialogDependsOnViewGotoDiagramsCommand : ViewModelCommand<RequirementDialogDependsOnViewModel>
    {
        public override void Execute(RequirementDialogDependsOnViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToProceed);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(RequirementDialogDependsOnViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetRequirement.EntityId);
        }

        private void ShowView(RequirementDialogDependsOnViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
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

        private void OnDialogClosed(RequirementDialogDependsOnViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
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

        public override bool IsVisible(RequirementDialogDependsOnViewModel contextViewModel)
        {
            // TargetRequirement is checked for null before its EntityId is read. Because &&
            // short-circuits, a missing target hides the command instead of throwing.
            return base.IsVisible(contextViewModel) && contextViewModel.TargetRequirement != null && contextViewModel.TargetRequirement.EntityId.IsEntityInCurrentSessionContext();
        }
    }
}
