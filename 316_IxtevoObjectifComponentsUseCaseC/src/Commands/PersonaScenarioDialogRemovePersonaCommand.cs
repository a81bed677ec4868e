/*
 * Removes the selected persona relationship from a persona-scenario dialog. When nothing is
 * selected, nothing happens. The same SelectedPersona reference is first removed from the view
 * model factory, then from the owns relationships.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonaScenarioDialogRemovePersonaCommand : ViewModelCommand<PersonaScenarioDialogModel>
    {
        public override void Execute(PersonaScenarioDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedPersona != null)
            {
                // SelectedPersona is read again on the next line, so it must not change between
                // these two calls.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedPersona, true);
                contextViewModel.RemoveItemFromOwnsRelationships(contextViewModel.SelectedPersona);
            }
        }
    }
}
