/*
 * Connective placed between conditions, rendered as ' And ' or ' Or '.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlBooleanOperator
    {
        And,
        Or
    }
}
