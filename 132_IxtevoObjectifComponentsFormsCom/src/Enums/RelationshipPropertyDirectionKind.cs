/*
 * Direction kinds for relationship properties; None is 0, so an unset value reads as None.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum RelationshipPropertyDirectionKind
    {
        None,

        SourceOrTarget,
        Directional,
        Child,
        TargetProperty
    }
}
