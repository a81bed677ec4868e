/*
 * Enumerates data service kinds; a zero-initialized value means ViewDataService.
 */
namespace Ixtevo.RiaFramework.RiaViewData
{
    public enum DataServiceKind
    {
        ViewDataService,
        QueryDataService,
        TreeQueryService,
        FromParent
    }
}
