/*
 * Opens a diagram-selection dialog for the actor in context. Execute asks OpenDiagramsService for
 * a SelectDiagramsDialogModel keyed by DevianceContextEntityId and hands it to ShowView. ShowView
 * does nothing on null and otherwise shows the model as a dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IActor")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActorCommandsGotoDiagramsCommand : GenericViewModelCommand
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToProceed);
        }
        /// <summary>
        /// Public, so the dialog model can be obtained without showing it.
        /// </summary>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }
            // The close callback ignores the dialog result and removes the dialog model from the
            // view-model factory, so cleanup happens however the dialog is closed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate (DialogResult result)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        
    }
}
