/*
 * Shows a diagram-selection dialog for a StandardPort. QueryViewModelToProceed asks
 * BlockOpenDiagramsService for the dialog model, and Execute shows that model and removes it from
 * the view model factory when the dialog reports its result.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class StandardPortCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            
            // If no dialog model is returned, the command ends without showing anything.
            if (viewModelToShow == null)
            {
                return;
            }
            
            // The callback ignores the result value, so the model is removed from the factory
            // whichever way the dialog is closed.
            ViewModelService.ViewService.ShowDialog(
                viewModelToShow, contextView, contextViewModel,
                (DialogResult result) => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Falls back to the context view model's own entity id when DevianceContextEntityId is
            // null.
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
        }
    }
}
