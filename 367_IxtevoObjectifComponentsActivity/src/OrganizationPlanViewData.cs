using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Organization-wide Gantt plan. RootProjects lists the projects, and each project carries its
    /// root activities. GanttViewSettings and GanttViewExportSettings are separate child views for
    /// display and for export, and Settings holds the customized view type settings used to build
    /// this data. WorkloadUnit and TimeUnit fix the units that the activities' workload and
    /// durations are read in. ActivityLabelSettings is a data member but not a marked child view,
    /// so the framework does not treat it as a nested view. AdditionalValues holds objects, so
    /// every value must be a type the serializer knows.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationPlanViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets OrganizationName
        /// </summary>
        /// <value>
        /// The Organization Name
        /// </value>
        [DataMember]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Gets or sets GanttViewSettings
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GanttViewSettingsData GanttViewSettings { get; set; }

        /// <summary>
        /// Gets the settings used to create the viewdata
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData Settings { get; set; }

        /// <summary>
        /// Gant view datas labels of activities
        /// </summary>
        [DataMember]
        public GanttActivityLabelSettings ActivityLabelSettings { get; set; }

        /// <summary>
        /// Gets/sets the workload unit
        /// </summary>
        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        /// <summary>
        /// Gets/sets the time unit
        /// </summary>
        [DataMember]
        public TimeUnit TimeUnit { get; set; }

        /// <summary>
        /// Gets or sets the part of the stereotypehierarchy of the activityViewdata
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Additional values for the serverside calculation / agenda API
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>
        /// The Name
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets GridColumns
        /// </summary>
        /// <value>
        /// The GridColumns
        /// </value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns { get; set; }

        /// <summary>
        /// RootProjects
        /// </summary>
        /// <value>
        /// The RootProjects
        /// </value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectRootViewData> RootProjects { get; set; }

        /// <summary>
        /// Gets or sets GanttViewExportSettings
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ProjectPlanExportGanttViewSettingsData GanttViewExportSettings { get; set; }

        /// <summary>
        /// Gets/sets ShowCriticalPath
        /// </summary>
        [DataMember]
        public bool ShowCriticalPath { get; set; }

        /// <summary>
        /// Gets/sets InlineCreationEnabled
        /// </summary>
        [DataMember]
        public bool InlineCreationOfActivitiesEnabled { get; set; }

        /// <summary>
        /// Determines whether the expander button should be hidden
        /// </summary>
        [DataMember]
        public bool HideExpanderButton { get; set; }

        #endregion
    }
}
