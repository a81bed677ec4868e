/*
 * Join kinds rendered as INNER, LEFT OUTER or RIGHT OUTER JOIN.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlJoinType
    {
        InnerJoin,
        LeftOuterJoin,
        RightOuterJoin
    }
}
