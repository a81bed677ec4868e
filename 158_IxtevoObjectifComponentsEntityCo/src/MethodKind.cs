/*
 * Method kinds with explicit values 0 to 6; the fixed numbers keep each member's value even if
 * members are reordered.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MethodKind
    {
        METHODKIND_CONSTRUCTOR = 0,
        METHODKIND_DESTRUCTOR = 1,
        METHODKIND_METHOD = 2,
        METHODKIND_OPERATOR = 3,
        METHODKIND_PROCEDURE = 4,
        InheritedOperation = 5,
        InheritedRework = 6
    }
}
