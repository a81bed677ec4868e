/*
 * Nodes of a filter expression: an AND or OR combination, or a single instance.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FilterExpressionKind
    {
        AND,
        OR,
        INSTANCE
    }
}
