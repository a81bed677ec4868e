/*
 * How packages are sorted: default, by position, or by time order.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PackageSortKind
    {
        Default,
        Position,
        TimeOrder
    }
}
