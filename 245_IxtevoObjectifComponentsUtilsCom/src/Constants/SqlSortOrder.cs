/*
 * Sort direction; OrderByPart emits 'asc' for Ascending, otherwise 'desc'.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants
{
    public enum SqlSortOrder
    {
        Ascending,
        Descending
    }
}
