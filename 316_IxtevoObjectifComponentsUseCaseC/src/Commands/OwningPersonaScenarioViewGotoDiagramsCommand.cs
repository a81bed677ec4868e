/*
 * Opens a diagram-selection dialog for the persona scenario referenced by an owning
 * persona-scenario view model. Execute asks OpenDiagramsService for the dialog model using
 * PersonaScenarioId, then shows it. The close callback removes the dialog model from the view
 * model factory, whatever the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OwningPersonaScenarioViewGotoDiagramsCommand : ViewModelCommand<OwningPersonaScenarioViewModel>
    {
        public override void Execute(OwningPersonaScenarioViewModel contextViewModel, object contextView)
        {
            var itemToNavigate = QueryViewModelToProceed(contextViewModel);
            ShowView(itemToNavigate);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(OwningPersonaScenarioViewModel contextViewModel)
        {
            // The dialog is keyed by PersonaScenarioId, the id the GotoDefinition command for this
            // view model also uses.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.PersonaScenarioId);
        }
        
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means nothing is shown and nothing needs cleaning up.
            if (viewModelToShow is null) return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // Cleanup happens on close for any result, because the callback ignores result.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
