/*
 * Registers a move-up command for use case flow step view models at position 1000 with read
 * access, but executing it always throws NotSupportedException.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseFlowStepViewMoveUpCommand : ViewModelCommand<UseCaseFlowStepViewModel>
    {
        public override void Execute(UseCaseFlowStepViewModel contextViewModel, object contextView)
        {
            throw new NotSupportedException();
        }
    }
}
