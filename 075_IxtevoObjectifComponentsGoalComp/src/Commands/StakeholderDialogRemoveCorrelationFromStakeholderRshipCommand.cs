/*
 * Removes the currently selected correlation-from relationship from a stakeholder dialog, and
 * requires delete access. It is the counterpart of the child correlation-to remove command: it can
 * run only with a selection, and Execute checks that selection again.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(3000)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class StakeholderDialogRemoveCorrelationFromStakeholderRshipCommand : ViewModelCommand<StakeholderDialogModel>
    {
        public override bool CanExecute(StakeholderDialogModel contextViewModel)
        {
            // The command is disabled for a null dialog or when no correlation-from relationship
            // is selected.
            return contextViewModel != null
                && contextViewModel.SelectedCorrelationFromStakeholderRship != null;
        }

        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // Execute checks the selection again, so nothing is removed when it is empty.
            if (contextViewModel.SelectedCorrelationFromStakeholderRship != null)
            {
                contextViewModel.RemoveItemFromCorrelationFromStakeholderRships(contextViewModel.SelectedCorrelationFromStakeholderRship);
            }
        }
    }
}
