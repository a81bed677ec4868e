/*
 * Counterpart of the decrease command: it passes true as the direction flag to both
 * MoveSelectedPatternElementConfiguration and CanMoveSelectedPatternElementConfiguration, so the
 * command is enabled exactly when that move is allowed. It needs no access right.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternDialogIncreasePatternElementConfigurationPositionCommand : ViewModelCommand<PatternDialogModel>
    {
        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            contextViewModel.MoveSelectedPatternElementConfiguration(true);
        }

        public override bool CanExecute(PatternDialogModel contextViewModel)
        {
            return contextViewModel.CanMoveSelectedPatternElementConfiguration(true);
        }
    }
}
