/*
 * Lists the condition kinds; the condition classes use a member's name, via ToString(), as their
 * XML element name and check it when reading.
 */
namespace Ixtevo.RiaFramework.RiaFilter
{
    /// <summary>
    /// Enumeration with conditions
    /// </summary>
    public enum ConditionType
    {
        PredicateCondition,
        QueryCondition,
        CombinedCondition,
        SubQueryCondition,
        SqlCondition,
        UserQueryCondition,
        EditorQueryCondition,
        DetailQueryCountCondition,
        HierarchicalQueryCondition,
        EditingDateQueryCondition,
        EditingUserQueryCondition,
        UserGroupQueryCondition
    }
}
