/*
 * Whether an import brings in a package or a type.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ImportKind
    {
        PACKAGE_IMPORT,
        TYPE_IMPORT
    }
}
