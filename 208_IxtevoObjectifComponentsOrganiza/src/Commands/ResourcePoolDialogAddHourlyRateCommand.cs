/*
 * Adds an hourly rate to the resource pool dialog and selects it. The rate is built by
 * HourlyRateService from the last existing rate, or from null when there is none, and takes the
 * dialog's scope flag.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ResourcePoolDialogAddHourlyRateCommand : ViewModelCommand<ResourcePoolDialogModel>
    {
        public override void Execute(ResourcePoolDialogModel contextViewModel, object contextView)
        {
            HourlyRateViewModel newElement = HourlyRateService.CreateNewHourlyRate(contextViewModel.HourlyRates.LastOrDefault() as HourlyRateViewModel);
            // The fallback is false here, while ProjectDialogAddHourlyRateCommand uses true.
            newElement.IsProjectScope = contextViewModel != null ? contextViewModel.IsProjectScope : false;
            contextViewModel.AddHourlyRate(newElement);
            // Selecting the new rate after adding it makes it the dialog's current rate.
            contextViewModel.SelectedHourlyRate = newElement;
        }
    }
}
