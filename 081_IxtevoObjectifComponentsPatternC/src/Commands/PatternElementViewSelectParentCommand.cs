/*
 * Passes the pattern element view model and its view to SelectElementService.Execute, which does
 * all the parent-selection work. The command itself only sets menu position 1000 and requires
 * Create access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternElementViewSelectParentCommand : ViewModelCommand<PatternElementViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(PatternElementViewModel contextViewModel, object contextView)
        {
            SelectElementService.Execute(contextViewModel, contextView);
        }
    }
}
