/*
 * Opens a diagram selection dialog for a persona scenario, for users with read access. Execute
 * first asks OpenDiagramsService for a dialog model built for DevianceContextEntityId, then shows
 * it through the view service. When the service returns null, nothing is shown. Once the dialog
 * closes, its model is removed from the view model factory.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonaScenarioCommandsGotoDiagramsCommand
        : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(dialogToShow);
        }

        #region QueryViewModelToProceed

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        #endregion

        #region ShowView

        void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model ends the command without showing anything.
            if (viewModelToShow == null)
            {
                return;
            }

            #region the lines below are manually added

            // The close callback ignores the dialog result and always removes the shown model from
            // the factory, passing true to RemoveViewModelInstanceFromFactory.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
            #endregion
        }

        #endregion
    }
}
