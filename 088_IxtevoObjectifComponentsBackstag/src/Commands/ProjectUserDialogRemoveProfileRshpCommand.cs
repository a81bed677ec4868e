using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Removes the selected profile relationship from the project user dialog.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUserDialogRemoveProfileRshpCommand : ViewModelCommand<ProjectUserDialogModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ProjectUserDialogModel contextViewModel, object contextView)
        {
            if (!CanExecute(contextViewModel))
                return;

            // The instance leaves the factory before leaving the collection; both calls use
            // SelectedProfileRshp, read before the removal can clear it.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(
                contextViewModel.SelectedProfileRshp, true);

            contextViewModel.RemoveItemFromProfileRshps(contextViewModel.SelectedProfileRshp);
        }

        /// <summary>
        /// Determines whether this instance can execute the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(ProjectUserDialogModel contextViewModel)
        {
            return contextViewModel.SelectedProfileRshp != null;
        }
    }
}
