/*
 * Maintenance choices; MaintainIndexesCommand handles None and StartPopulation alike, starting a
 * full population.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    public enum ManagementAction
    {
        None,
        StartPopulation,
        Rebuild,
        Reorganize,
        ChangeSettings
    }
}
