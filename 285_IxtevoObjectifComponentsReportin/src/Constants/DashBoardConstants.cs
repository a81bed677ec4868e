/*
 * Maps a dashboard group size to a fixed pixel height, which FlexWrapPanel uses as the height of
 * every row of tiles.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Constants
{
    internal static class DashBoardConstants
    {
        public static long GetDashBoardGroupHeight(DashBoardGroupSize groupSize)
        {
            switch (groupSize)
            {
                case DashBoardGroupSize.SmallItems:
                    return 100;
                case DashBoardGroupSize.MediumItems:
                    return 230;
                case DashBoardGroupSize.LargeItems:
                    return 400;
                case DashBoardGroupSize.VeryLargeItems:
                    return 800;
                // Any value outside the four listed sizes falls back to the medium height of 230.
                default:
                    return 230;
            }
        }
    }
}
