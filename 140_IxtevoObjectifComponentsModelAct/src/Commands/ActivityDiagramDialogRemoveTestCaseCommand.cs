/*
 * Removes the currently selected test case relationship from the activity diagram dialog model.
 * CanExecute mirrors the null guard in Execute.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramDialogRemoveTestCaseCommand : ViewModelCommand<ActivityDiagramDialogModel>
    {
        public override void Execute(ActivityDiagramDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedTestCase != null)
            {
                // The instance is removed from the factory before it is taken out of the model's
                // relationship collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedTestCase, true);
                contextViewModel.RemoveItemFromChildActDiagramRefinesTestCaseRshps(contextViewModel.SelectedTestCase);
            }
        }

        public override bool CanExecute(ActivityDiagramDialogModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedTestCase != null;
        }
    }
}
