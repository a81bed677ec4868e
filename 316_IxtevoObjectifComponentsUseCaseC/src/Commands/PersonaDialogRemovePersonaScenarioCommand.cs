/*
 * Removes the persona scenario selected in a persona dialog. CanExecute enables the command only
 * when the base allows it and a scenario is selected. Execute checks the selection again before
 * removing anything.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(4000)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class PersonaDialogRemovePersonaScenarioCommand : ViewModelCommand<PersonaDialogModel>
    {
        public override void Execute(PersonaDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedPersonaScenario != null)
            {
                // The view model is dropped from the factory first, and then the relationship item
                // is removed from the persona's owning relationships.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedPersonaScenario, true);
                contextViewModel.RemoveItemFromOwningRelationships(contextViewModel.SelectedPersonaScenario);
            }

        }
        public override bool CanExecute(PersonaDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedPersonaScenario != null;
        }
    }
}
