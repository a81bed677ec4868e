/*
 * Sorting choices; Undefinded is 0, so an unset value reads as Undefinded.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum RelationshipSortingKind
    {
        Undefinded,
        Position,
        Name
    }
}
