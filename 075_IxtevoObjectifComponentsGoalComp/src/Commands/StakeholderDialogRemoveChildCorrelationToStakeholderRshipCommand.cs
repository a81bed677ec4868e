/*
 * Removes the currently selected child correlation-to relationship from a stakeholder dialog, and
 * requires delete access. It is executable only when a relationship is selected, and Execute
 * checks the selection again before removing it.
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
    [CommandPosition(2800)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class StakeholderDialogRemoveChildCorrelationToStakeholderRshipCommand : ViewModelCommand<StakeholderDialogModel>
    {
        public override bool CanExecute(StakeholderDialogModel contextViewModel)
        {
            // A null dialog or an empty selection disables the command.
            return contextViewModel != null
                && contextViewModel.SelectedCorrelationToStakeholderRship != null;
        }

        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // Execute repeats the selection check, so a call with nothing selected changes
            // nothing.
            if (contextViewModel.SelectedCorrelationToStakeholderRship != null)
            {
                contextViewModel.RemoveItemFromChildCorrelationToStakeholderRships(contextViewModel.SelectedCorrelationToStakeholderRship);
            }
        }
    }
}
