/*
 * Gathers into one serializable object the data for a project plan view with a workload chart. It
 * holds working-day defaults, the root activities of the plan, grid columns, a child view with the
 * resource workload chart, Gantt view settings, scheduling precision, units, label settings,
 * display flags, and the activity stereotype ids the user may create or edit. The chart child is a
 * ProjectResourceWorkloadChartViewData, whose data points are
 * ProjectResourceWorkloadDataPointViewData entries. The using directive supplies
 * GanttActivityLabelSettings from the Settings namespace.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectPlanWithWorkloadChartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// The default working-day start and end are stored apart from DefaultWorkingTimePerDay.
        /// Nothing here keeps the per-day amount consistent with the span between start and end.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime DefaultWorkingDayStartTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime DefaultWorkingDayEndTime { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit DefaultWorkingTimeUnit { get; set; }
        /// <summary>
        /// DefaultWorkingTimePerDay is a long whose unit is given by DefaultWorkingTimeUnit, so the
        /// two must be read together.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long DefaultWorkingTimePerDay { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string ProjectName { get; set; }
        /// <summary>
        /// RootActivities holds ActivityViewData entries, not the
        /// ActivityWorkloadCalculationViewData nodes used by the calculation types.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData> RootActivities { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadChartViewData ProjectResourceWorkloadChart { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.GanttViewSettingsData GanttViewSettings { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.SchedulingPrecision SchedulingPrecision { get; set; }
        [System.Runtime.Serialization.DataMember()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildView()]
        public Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData Settings { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string StereoTypeHierarchy { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit { get; set; }
        /// <summary>
        /// Unlike GanttViewSettings and Settings, this settings object carries no child-view
        /// attribute, only DataMember.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public GanttActivityLabelSettings ActivityLabelSettings { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool ShowCriticalPath { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool InlineCreationOfActivitiesEnabled { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool IsCalendarExportPossible { get; set; }
        /// <summary>
        /// The create rights and edit rights are separate lists of stereotype id strings. A null
        /// list and an empty list stay distinct after serialization, so callers should test for
        /// both.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.List<string> ActivityStereoTypeIdsWithEditRights { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public bool HideExpanderButton { get; set; }
    }
}
