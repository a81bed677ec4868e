/*
 * Kinds of connection between elements; CONNECTION_NONE is 0 and so the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ConnectionKind
    {
        CONNECTION_NONE,
        CONNECTION_AGGREGATION,
        CONNECTION_ASSOCIATION,
        CONNECTION_GENERALISATION,
        CONNECTION_DEPENDENCY
    }
}
