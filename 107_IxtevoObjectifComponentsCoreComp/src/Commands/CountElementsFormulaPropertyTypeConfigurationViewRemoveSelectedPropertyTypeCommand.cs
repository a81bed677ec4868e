/*
 * Removes the currently selected property type from a count-elements formula configuration and
 * then clears the selection.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    [CommandPosition(600)]
    public class CountElementsFormulaPropertyTypeConfigurationViewRemoveSelectedPropertyTypeCommand : ViewModelCommand<CountElementsFormulaPropertyTypeConfigurationViewModel>

    {
        public override void Execute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel, object contextView)
        {
            // Execute checks the selection again even though CanExecute already requires it, so a
            // call without a selection does nothing.
            if(contextViewModel.SelectedPropertyType != null)
            {
                contextViewModel.RemoveItemFromPropertyTypes(contextViewModel.SelectedPropertyType);
                // Clearing the selection after removal stops SelectedPropertyType from pointing at
                // an item no longer in the list, and it also makes CanExecute return false.
                contextViewModel.SelectedPropertyType = null;
            }
        }

        public override bool CanExecute(CountElementsFormulaPropertyTypeConfigurationViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedPropertyType != null;
        }
    }
}
