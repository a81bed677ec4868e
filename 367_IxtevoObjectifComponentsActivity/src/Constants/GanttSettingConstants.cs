namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants
{
	/// <summary>
	/// Class to provide constants values for gantt chart setting
	/// </summary>
	public static class GanttSettingConstants
	{
		/// <summary>
		/// Additional CVT setting to show or hide the critical path inside of a GanttView chart
		/// </summary>
		public const string CvtAdditionalSettings_ShowCriticalPath = "GanttShowCriticalPath";

		/// <summary>
		/// Additional CVT setting to activate the inline creation of activities in a GanttView chart
		/// </summary>
		public const string CvtAdditionalSettings_InlineCreationOfActivitiesEnabled = "GanttInlineCreationOfActivitiesEnabled";

		/// <summary>
		/// Additional CVT setting to hide the expander button on the left side of the gantt chart
		/// </summary>
		public const string CvtAdditionalSettings_HideExpanderButton = "GanttHideExpanderButton";
	}
}
