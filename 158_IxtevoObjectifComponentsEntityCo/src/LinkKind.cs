/*
 * Kinds of link: association (0, the default) or aggregation.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum LinkKind
    {
        ASSOCIATION,
        AGGREGATION
    }
}
