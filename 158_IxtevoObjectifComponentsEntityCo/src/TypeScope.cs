/*
 * Whether a type is local (0, the default) or global.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TypeScope
    {
        TYPE_LOCAL,
        TYPE_GLOBAL
    }
}
