/*
 * Removes the requirement selected in the Deriving list from the dialog when the command is
 * executed.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(5400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveDerivingRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Because the selection is checked again here, running Execute with no selected entry
            // leaves Deriving unchanged.
            if (contextViewModel.SelectedDerivingReq != null)
            {
                contextViewModel.RemoveItemFromDeriving(contextViewModel.SelectedDerivingReq);
            }
        }
        /// <summary>
        /// The command is disabled for a null context model or when no Deriving entry is selected.
        /// </summary>
        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return contextViewModel != null &&
                   contextViewModel.SelectedDerivingReq != null;
        }
    }
}
