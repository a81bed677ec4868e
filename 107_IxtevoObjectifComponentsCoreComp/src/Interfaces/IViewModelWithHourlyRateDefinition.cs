/*
 * Lets a view model flag whether its hourly rates are valid, track the selected rate, and remove a
 * rate passed as a child view model.
 */
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    public interface IViewModelWithHourlyRateDefinition
    {
        bool HourlyRatesAreValid { get; set; }

        HourlyRateViewModel SelectedHourlyRate { get; set; }

        void RemoveHourlyRate(ViewModel childViewModel);
    }
}
