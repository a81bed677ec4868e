/*
 * Whether a query runs globally or in a context.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum QueryExecutionKind
    {
        GLOBAL,
        CONTEXT
    }
}
