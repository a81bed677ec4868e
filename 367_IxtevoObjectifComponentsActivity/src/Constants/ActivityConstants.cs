namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants
{
	/// <summary>
	/// The calculation differences on latest activity changed
	/// </summary>
	public enum DifferenceKind
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// The attribute of the activity changed
		/// </summary>
		Attribute,

		/// <summary>
		/// The activity was deleted in the current instance of activity graph
		/// </summary>
		DeletedInCurrent,

		/// <summary>
		/// The activity was deleted in the baseline instance of activity graph
		/// </summary>
		DeletedInBaseline,

		/// <summary>
		/// A child of the activity was changed
		/// </summary>
		ChildChanged,

		/// <summary>
		/// The activity was moved to another hierarchy
		/// </summary>
		Moved,
	}

	/// <summary>
	/// Specifies which of the compared activities has the earlier or later date
	/// </summary>
	public enum DateDifferenceKind
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// Current activity has earlier date
		/// </summary>
		Earlier,

		/// <summary>
		/// Current activity has later date
		/// </summary>
		Later,
	}

	/// <summary>
	/// Indicates how the activity is calculated
	/// </summary>
	public enum ActivityCalculationKind
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// By StartDate
		/// </summary>
		StartDate = 1,

		/// <summary>
		/// By EndDate
		/// </summary>
		EndDate = 2,

		/// <summary>
		/// By Restriction
		/// </summary>
		Restriction = 3,

		/// <summary>
		/// By RestrictionDate
		/// </summary>
		RestrictionDate = 4,

		/// <summary>
		/// By Resources
		/// </summary>
		Resources = 5,

		/// <summary>
		/// By Duration
		/// </summary>
		Duration = 6,

		/// <summary>
		/// By Workload
		/// </summary>
		Workload = 7,

		/// <summary>
		/// By CalculationMode
		/// </summary>
		CalculationMode = 8,
		ByTimeSlots,
		DurationAndEndCalculatesStart,
		DurationAndStartCalculatesEnd,
		FinishRestrictionToStartRestriction,
		ManuallyAutomaticScheduling,
		ManuallyManualScheduling,
		StartCalculatesEndCalendar,
		StartEnd
	}
}
