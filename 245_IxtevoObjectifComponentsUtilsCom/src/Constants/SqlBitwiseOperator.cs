/*
 * Lists bitwise operators; the dialects render BitAnd as & or BITAND.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlBitwiseOperator
    {
        BitAnd
    }
}
