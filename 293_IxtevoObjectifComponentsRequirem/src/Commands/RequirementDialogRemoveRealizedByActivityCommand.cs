using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Removes the selected realizing activity; requires change access.
    /// </summary>
    [CommandPosition(5800)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RequirementDialogRemoveRealizedByActivityCommand : ViewModelCommand<RequirementDialogModel>
    {
        /// <param name="contextViewModel"> Of Type RequirementDialogModel  </param>
        /// <summary>
        /// Removes the selected realizing activity from the requirement.
        /// </summary>
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Guarded again here because Execute may be reached without a CanExecute check.
            if (contextViewModel.SelectedRealizedByActivityView != null)
            {
                contextViewModel.RemoveItemFromActivityRealizeReqRships(contextViewModel.SelectedRealizedByActivityView);
            }
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogModel  </param>
        /// <summary>
        /// Gets a value indicating whether the command can execute.
        /// </summary>
        /// <returns>True if the command can execute, otherwise false.</returns>
        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            // Disabled when there is no context or nothing is selected in the realized-by list.
            return contextViewModel != null && contextViewModel.SelectedRealizedByActivityView != null;
        }
    }
}
