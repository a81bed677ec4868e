/*
 * Opens a dialog for choosing diagrams related to the persona that an owned-persona view model
 * points at. Execute first asks OpenDiagramsService for a dialog model keyed by PersonaId, then
 * shows it. Once the dialog closes, the dialog model is removed from the view model factory,
 * whatever the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OwnedPersonaViewGotoDiagramsCommand : ViewModelCommand<OwnedPersonaViewModel>
    {
        public override void Execute(OwnedPersonaViewModel contextViewModel, object contextView)
        {
            var itemToNavigate = QueryViewModelToProceed(contextViewModel);
            ShowView(itemToNavigate);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(OwnedPersonaViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.PersonaId);
        }
        
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means there is nothing to show, so the command ends without a
            // dialog.
            if (viewModelToShow is null) return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // Runs for every dialog result, so each shown dialog model is handed back to the
                // factory once it closes.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
