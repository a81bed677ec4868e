namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// Contains default constants related to grid component settings.
    /// </summary>
    public static class GridSettingConstants
    {
        /// <summary>
        /// GridPaging default page size.
        /// </summary>
        public const int GridPagingDefaultSize = 50;

        /// <summary>
        /// GridPaging default page size selection options.
        /// </summary>
        public static int[] GridPagingDefaultSizes = { 10, 20, 50, 100, 200 };
    }
}
