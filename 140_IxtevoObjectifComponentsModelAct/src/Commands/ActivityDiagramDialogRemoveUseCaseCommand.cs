/*
 * Removes the currently selected use case relationship from the activity diagram dialog model.
 * CanExecute repeats the null check that Execute uses as its guard.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramDialogRemoveUseCaseCommand : ViewModelCommand<ActivityDiagramDialogModel>
    {
        public override void Execute(ActivityDiagramDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedUseCase != null)
            {
                // The factory removal happens first, and only after that is the item dropped from
                // the use case relationship collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedUseCase, true);
                contextViewModel.RemoveItemFromChildActDiagramRefinesUseCaseRshps(contextViewModel.SelectedUseCase);
            }
        }

        public override bool CanExecute(ActivityDiagramDialogModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedUseCase != null;
        }
    }
}
