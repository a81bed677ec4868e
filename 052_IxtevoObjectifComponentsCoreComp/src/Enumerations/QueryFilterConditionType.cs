/*
 * Comparison operators for query filter conditions; Undefined comes first, so a
 * default-initialized value is Undefined.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum QueryFilterConditionType
    {
        Undefined,
        Like,
        NotLike,
        Equals,
        NotEquals,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }
}
