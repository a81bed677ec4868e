/*
 * String operators; Concat becomes '+' on MSSQL and '||' on Oracle.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlStringOperator
    {
        Concat
    }
}
