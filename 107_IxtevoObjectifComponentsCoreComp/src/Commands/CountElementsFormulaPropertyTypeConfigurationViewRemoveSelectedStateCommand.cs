/*
 * Removes the selected state from a count-elements formula configuration, in the same way as the
 * property type and stereotype removal commands.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    [CommandPosition(500)]
    public class CountElementsFormulaPropertyTypeConfigurationViewRemoveSelectedStateCommand : ViewModelCommand<CountElementsFormulaPropertyTypeConfigurationViewModel>

    {
        public override void Execute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView)
        {
            if(contextViewModel.SelectedState != null)
            {
                contextViewModel.RemoveItemFromStates(contextViewModel.SelectedState);
                // The selection is nulled after removal so it never refers to a removed state;
                // CanExecute then returns false until another state is picked.
                contextViewModel.SelectedState = null;
            }
        }

        public override bool CanExecute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel)
        {
            // A null view model also disables the command.
            return contextViewModel != null && contextViewModel.SelectedState != null;
        }
    }
}
