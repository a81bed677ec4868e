/*
 * Named server edition identifiers in a long-based enum; several values are negative, so any
 * conversion must keep the sign, and no two names share a value.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    public enum ServerEditionId : long
    {
        SqlDatabase = 1674378470L,
        Enterprise = 1804890536L,
        EnterpriseCore = 1872460670L,
        EnterpriseEvaluation = 610778273L,
        BusinessIntelligence = 284895786L,
        Developer = -2117995310L,
        Express = -1592396055L,
        ExpressAdvancedServices = -133711905L,
        Standard = -1534726760L,
        Web = 1293598313L
    }
}
