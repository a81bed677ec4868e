/*
 * Kinds of merge conflict: attribute, deletion on either side, changed child, or general.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ConflictKind
    {
        Attribute,
        DeletedInSource,
        DeletedInTarget,
        ChildChanged,
        General
    }
}
