namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants
{
    /// <summary>
    /// Available chart view types for an
    /// organization resource
    /// </summary>
    public enum OrganizationResourceChartType
    {
        /// <summary>
        /// Bar chart with stacked available and org resource planned working times
        /// </summary>
        Bar_AvailableAndPlannedWorkingTimes,

        /// <summary>
        /// Bar chart with stacked org resource working time and free capacities
        /// </summary>
        Bar_WorkingTimeFreeCapacities,
    }
}
