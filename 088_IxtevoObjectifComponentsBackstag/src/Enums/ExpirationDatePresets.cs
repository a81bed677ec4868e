/*
 * Preset choices for an expiration date, ranging from fixed spans to a custom date or no
 * expiration.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums
{
    public enum ExpirationDatePresets
    {
        Thirty,
        Sixty,
        Ninety,
        OneHundredEighty,
        Year,
        TwoYears,
        Custom,
        NoExpirationDate
    }
}
