/*
 * Carries the project plan view for one activity. It holds working-day defaults, scheduling
 * precision and units, the activity as a child view, grid columns, Gantt and export settings, and
 * lists of stereotype ids with create or edit rights. ActivityProjectPlanDifferenceViewData uses
 * this type for both its baseline and its current plan. Child views are flagged with
 * ViewDataChildView or ViewDataChildViewCollection, and the remaining members are plain serialized
 * values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProjectPlanViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember]
        public DateTime DefaultWorkingDayStartTime { get; set; }

        [DataMember]
        public DateTime DefaultWorkingDayEndTime { get; set; }

        [DataMember]
        public SchedulingPrecision SchedulingPrecision { get; set; }

        [DataMember]
        public TimeUnit DefaultWorkingTimeUnit { get; set; }

        /// <summary>
        /// DefaultWorkingTimePerDay is a bare Int64, and its scale is only known together with
        /// DefaultWorkingTimeUnit.
        /// </summary>
        [DataMember]
        public Int64 DefaultWorkingTimePerDay { get; set; }

        [DataMember]
        public String ProjectName { get; set; }

        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ActivityViewData Activity { get; set; }

        /// <summary>
        /// The values are typed as Object, so DataContractSerializer can only round-trip entries
        /// whose runtime types it knows. Values of any other type make serialization fail.
        /// </summary>
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildView]
        public GanttViewSettingsData GanttViewSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember]
        public TimeUnit TimeUnit { get; set; }

        /// <summary>
        /// ActivityLabelSettings is serialized, but unlike the Gantt, export and customized
        /// settings it is not marked as a child view.
        /// </summary>
        [DataMember]
        public GanttActivityLabelSettings ActivityLabelSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ProjectPlanExportGanttViewSettingsData GanttViewExportSettings { get; set; }

        [DataMember]
        public Boolean ShowCriticalPath { get; set; }

        [DataMember]
        public Boolean InlineCreationOfActivitiesEnabled { get; set; }

        [DataMember]
        public Boolean IsCalendarExportPossible { get; set; }

        /// <summary>
        /// Both rights lists hold stereotype ids as strings, not as EntityId values like the other
        /// ids in this class. A null list and an empty list are not distinguished here.
        /// </summary>
        [DataMember]
        public List<String> ActivityStereoTypeIdsWithCreateRights { get; set; }

        [DataMember]
        public List<String> ActivityStereoTypeIdsWithEditRights { get; set; }

        [DataMember]
        public Boolean HideExpanderButton { get; set; }
    }
}
