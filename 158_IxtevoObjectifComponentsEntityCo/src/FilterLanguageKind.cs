/*
 * Query languages for a filter: HQL, NHibernate criteria or LINQ.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FilterLanguageKind
    {
        HQL,
        NHIBERNATE_CRITERIA,
        LINQ,
    }
}
