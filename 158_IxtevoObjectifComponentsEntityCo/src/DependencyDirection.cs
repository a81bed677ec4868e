/*
 * Which end of a dependency an element takes: both, client or server.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum DependencyDirection
    {
        ELEMENT_AS_BOTH,
        ELEMENT_AS_CLIENT,
        ELEMENT_AS_SERVER
    }
}
