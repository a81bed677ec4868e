/*
 * Exposes an optional indicator color as a nullable long, so an implementer may report no color.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    public interface IValueStreamsDetailContentViewModel
    {
        long? IndicatorColor { get; }
    }
}
