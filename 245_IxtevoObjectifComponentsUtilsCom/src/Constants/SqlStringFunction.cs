/*
 * String functions; SqlFunctionName emits Upper or Lower for ColumnFormulaString.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlStringFunction
    {
        Upper,
        Lower
    }
}
