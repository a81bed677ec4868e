/*
 * Whether a property is built in or user-defined.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PropertyKind
    {
        BUILTIN,
        USER_DEFINED
    }
}
