using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Removes the selected profile relationship from the project group dialog.
    /// </summary>
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogRemoveProfileRshpCommand : ViewModelCommand<ProjectGroupDialogModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ProjectGroupDialogModel contextViewModel, object contextView)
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
        public override bool CanExecute(ProjectGroupDialogModel contextViewModel)
        {
            return contextViewModel.SelectedProfileRshp != null;
        }
    }
}
