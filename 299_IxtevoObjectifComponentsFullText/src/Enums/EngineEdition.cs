/*
 * Numbered engine editions with fixed values one through five.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    public enum EngineEdition
    {
        PersonalDesktop = 1,
        Standard = 2,
        Enterprise = 3,
        Express = 4,
        SqlDatabase = 5
    }
}
