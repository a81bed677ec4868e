/*
 * Sort orders; ASCENDING is 0 and so the default, not None.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum SortOrderKind
    {
        ASCENDING,
        DESCENDING,
        None
    }
}
