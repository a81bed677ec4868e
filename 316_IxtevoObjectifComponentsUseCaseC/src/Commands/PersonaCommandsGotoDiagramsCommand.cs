/*
 * Opens a diagram-selection dialog for the persona in context. Execute gets a
 * SelectDiagramsDialogModel from OpenDiagramsService, keyed by DevianceContextEntityId, and passes
 * it to ShowView. A null model means no dialog is shown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonaCommandsGotoDiagramsCommand : GenericViewModelCommand
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToProceed);
        }
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null model means the service produced no dialog, so nothing is shown and nothing
            // needs releasing.
            if (viewModelToShow == null)
            {
                return;
            }
            // Whatever the dialog result, the close callback removes the dialog model from the
            // view-model factory, so each shown dialog model is released once it closes.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate (DialogResult result)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        
    }
}
