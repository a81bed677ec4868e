/*
 * Change-tracking choices; index commands map Auto, Manual and Off to keywords, anything else to
 * OFF, NO POPULATION.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    public enum ChangeTracking
    {
        Auto = 2,
        Manual = 4,
        Off = 8,
        OffNo = 16,
        /// <summary>
        /// Equals Off plus OffNo (8 + 16).
        /// </summary>
        IsOff = 24
    }
}
