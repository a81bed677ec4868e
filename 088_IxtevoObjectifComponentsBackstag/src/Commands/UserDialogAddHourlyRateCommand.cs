/*
 * Appends a new hourly rate to a user dialog, seeding it from the last existing rate, copying the
 * dialog's scope and selecting it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserDialogAddHourlyRateCommand : ViewModelCommand<UserDialogModel>
    {
        public override void Execute(UserDialogModel contextViewModel, object contextView)
        {
            var lastHourlyRate = contextViewModel.HourlyRates.LastOrDefault() as HourlyRateViewModel;
            var newHourlyRate = HourlyRateService.CreateNewHourlyRate(lastHourlyRate);
            // Unlike the project-group and project-user variants, the fallback scope here is
            // false.
            newHourlyRate.IsProjectScope = contextViewModel?.IsProjectScope ?? false;
            contextViewModel.AddHourlyRate(newHourlyRate);
            contextViewModel.SelectedHourlyRate = newHourlyRate;
        }
    }
}
