/*
 * Routing strategies; the single member is 0 and so the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum RoutingStrategy
    {
        RoutingStrategy_NodeShapeDependent
    }
}
