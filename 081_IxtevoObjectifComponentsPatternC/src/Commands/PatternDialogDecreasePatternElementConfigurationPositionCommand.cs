/*
 * Moves the selected pattern element configuration of a PatternDialogModel one step, passing false
 * as the direction flag to the extension pair. Execute and CanExecute pass the same flag, so the
 * command is enabled exactly when that move is allowed, and it needs no access right.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    
    [CommandPosition(2800)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternDialogDecreasePatternElementConfigurationPositionCommand : ViewModelCommand<PatternDialogModel>
    {
        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            contextViewModel.MoveSelectedPatternElementConfiguration(false);
        }

        public override bool CanExecute(PatternDialogModel contextViewModel)
        {
            return contextViewModel.CanMoveSelectedPatternElementConfiguration(false);
        }
    }
}
