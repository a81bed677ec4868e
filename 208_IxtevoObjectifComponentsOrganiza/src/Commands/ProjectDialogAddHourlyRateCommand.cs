/*
 * Adds an hourly rate to the project dialog. It is built by HourlyRateService from the last
 * existing rate, which is null when the list is empty or the last item is not an
 * HourlyRateViewModel, and takes the dialog's project scope flag.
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

    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddHourlyRateCommand : ViewModelCommand<ProjectDialogModel>
    {
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            var newElement = HourlyRateService.CreateNewHourlyRate(contextViewModel.HourlyRates.LastOrDefault() as HourlyRateViewModel);
            // The new rate inherits IsProjectScope from the dialog.
            newElement.IsProjectScope = contextViewModel != null ? contextViewModel.IsProjectScope : true;
            contextViewModel.AddHourlyRate(newElement);
        }
    }
}
