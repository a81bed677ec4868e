/*
 * Appends a new hourly rate to a project group dialog, seeding it from the last existing rate,
 * copying the dialog's project scope and selecting it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogAddHourlyRateCommand : ViewModelCommand<ProjectGroupDialogModel>
    {
        public override void Execute(ProjectGroupDialogModel contextViewModel, object contextView)
        {
            // The last entry is the seed; with an empty list, or a last entry that is not an
            // HourlyRateViewModel, the seed is null and the service creates the rate without one.
            var lastHourlyRate = contextViewModel.HourlyRates.LastOrDefault() as HourlyRateViewModel;
            var newHourlyRate = HourlyRateService.CreateNewHourlyRate(lastHourlyRate);
            newHourlyRate.IsProjectScope = contextViewModel?.IsProjectScope ?? true;
            contextViewModel.AddHourlyRate(newHourlyRate);
            // Selecting the new rate right after adding it makes it the entry the dialog shows for
            // editing.
            contextViewModel.SelectedHourlyRate = newHourlyRate;
        }
    }
}
