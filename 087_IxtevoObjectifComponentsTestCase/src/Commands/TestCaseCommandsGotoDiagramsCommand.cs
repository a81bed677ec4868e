/*
 * Opens a dialog for choosing diagrams that relate to a test case. Execute queries the dialog
 * model from OpenDiagramsService for DevianceContextEntityId and shows it. A null model shows
 * nothing. When the dialog closes, its model is removed from the view model factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(1200), GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class TestCaseCommandsGotoDiagramsCommand: GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialog = QueryViewModelToProceed(contextViewModel);
            ShowView(dialog);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
                return;

            // The close callback runs for any result, so the dialog model is released from the
            // factory whether the user confirms or cancels.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);});
        }
    }
}
