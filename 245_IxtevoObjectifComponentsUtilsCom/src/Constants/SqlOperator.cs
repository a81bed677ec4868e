/*
 * Comparison operators that OperatorString renders as =, !=, >, >=, <, <=.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlOperator
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }
}
