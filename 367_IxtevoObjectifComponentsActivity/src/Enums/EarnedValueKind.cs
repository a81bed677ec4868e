namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums
{
    /// <summary>
    /// Enum for all Earned Value Properties
    /// </summary>
    public enum EarnedValueKind
    {
        /// <summary>
        /// Earned Value measured in workload
        /// </summary>
        Workload,
        /// <summary>
        /// Earned Value measured in costs
        /// </summary>
        Costs,
    }
}
