namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums
{
    /// <summary>
    /// Enum for allowed color Properties
    /// </summary>
    public enum EarnedValueTreeMapChartColorProperty
    {
        /// <summary>
        /// Scheduled Performance Index (SPI)
        /// </summary>
        ScheduledPerformanceIndex,
        /// <summary>
        /// Cost Performance Index (CPI)
        /// </summary>
        CostPerformanceIndex
    }
}
