/*
 * Removes the requirement selected in the DerivedFrom list from the dialog when the command is
 * executed.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(5100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveDerivedRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // The selection is checked again here, so calling Execute with nothing selected does
            // nothing.
            if (contextViewModel.SelectedDerivedFromReq != null)
            {
                contextViewModel.RemoveItemFromDerivedFrom(contextViewModel.SelectedDerivedFromReq);
            }
        }
        /// <summary>
        /// The command is enabled only when a context model exists and a DerivedFrom entry is
        /// selected.
        /// </summary>
        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return contextViewModel != null &&
                   contextViewModel.SelectedDerivedFromReq != null;
        }
    }
}
