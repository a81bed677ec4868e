/*
 * Appends a new hourly rate to a project user dialog, seeding it from the last existing rate,
 * copying the dialog's project scope and selecting it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUserDialogAddHourlyRateCommand : ViewModelCommand<ProjectUserDialogModel>
    {
        public override void Execute(ProjectUserDialogModel contextViewModel, object contextView)
        {
            // The last entry is the seed; with an empty list, or a last entry that is not an
            // HourlyRateViewModel, the seed is null and the service creates the rate without one.
            var lastHourlyRate = contextViewModel.HourlyRates.LastOrDefault() as HourlyRateViewModel;
            var newHourlyRate = HourlyRateService.CreateNewHourlyRate(lastHourlyRate);
            newHourlyRate.IsProjectScope = contextViewModel?.IsProjectScope ?? true;
            contextViewModel.AddHourlyRate(newHourlyRate);
            contextViewModel.SelectedHourlyRate = newHourlyRate;
        }
    }
}
