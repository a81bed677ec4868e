/*
 * Removes the selected stereotype from a count-elements formula configuration and resets the
 * selection.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    [CommandPosition(400)]
    public class CountElementsFormulaPropertyTypeConfigurationViewRemoveSelectedStereoTypeCommand : ViewModelCommand<CountElementsFormulaPropertyTypeConfigurationViewModel>

    {
        public override void Execute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView)
        {
            // Without a selected stereotype, Execute does nothing, which matches the CanExecute
            // check.
            if(contextViewModel.SelectedStereoType != null)
            {
                contextViewModel.RemoveItemFromStereoTypes(contextViewModel.SelectedStereoType);
                // Resetting SelectedStereoType stops a second run from trying to remove the same,
                // already removed item, and it disables the command until a new stereotype is
                // selected.
                contextViewModel.SelectedStereoType = null;
            }
        }

        public override bool CanExecute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedStereoType != null;
        }
    }
}
