/*
 * Overwrites the dialog's planned workload with its accumulated planned workload; the previous
 * value is lost.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogCopyAccumulatedPlannedWorkloadCommand : ViewModelCommand<UseCaseDialogModel>
    {
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            contextViewModel.PlannedWorkload = contextViewModel.AccumulatedPlannedWorkload;
        }
    }
}
