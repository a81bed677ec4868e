/*
 * Eight relationship property kinds numbered 0 to 7; None is 0 and thus the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum RelationshipPropertyKind
    {
        None,

        Single,

        Multiple,

        Target,

        Value,

        RelationshipTargets,

        Source,

        FromLinkTable
    }
}
