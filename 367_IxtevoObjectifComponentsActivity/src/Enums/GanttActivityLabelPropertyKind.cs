namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums
{
    /// <summary>
    /// Available properties for ganttView label property kind
    /// </summary>
    public enum GanttActivityLabelPropertyKind
	{
		/// <summary>
		/// None
		/// </summary>
		None,

		/// <summary>
		/// Combination of RequirementWorkload and FixedWorkload, only for fixed activities
		/// </summary>
		RequirementWorkloadAndFixedWorkload,

		/// <summary>
		/// The start date of the activity
		/// </summary>
		StartDate,

		/// <summary>
		/// The start date without the time of the activity
		/// </summary>
		StartDateWithoutTime,

		/// <summary>
		/// The end date of the activity
		/// </summary>
		EndDate,

		/// <summary>
		/// The end date without the time of the activity
		/// </summary>
		EndDateWithoutTime,

		/// <summary>
		/// The name of the activity
		/// </summary>
		Name,

		/// <summary>
		/// The identifier of the activity
		/// </summary>
		Identifier,

		/// <summary>
		/// The percentage done of the activity
		/// </summary>
		PercentageDone,

		/// <summary>
		/// The workload of the activity from the respective requirement
		/// </summary>
		WorkloadFormRequirements,

		/// <summary>
		/// The workload of the activity
		/// </summary>
		Workload,

		/// <summary>
		/// The duration of the activity
		/// </summary>
		Duration,

		/// <summary>
		/// The workload and the duration of the activity
		/// </summary>
		WorkloadAndDuration,

		/// <summary>
		/// The specific assigned resources of the activity
		/// </summary>
		AssignedResources,

		/// <summary>
		/// The actual workload of the activity
		/// </summary>
		ActualWorkload,

		/// <summary>
		/// The actual start date of the activity
		/// </summary>
		ActualStart,

		/// <summary>
		/// The actual end date of the activity
		/// </summary>
		ActualFinish,

		/// <summary>
		/// The deviation of the actual from the planned workload of the activity
		/// </summary>
		WorkloadDeviation,
	}
}
