/*
 * Serializable content of a project road map: its date range, name and id, the milestones as
 * RoadMapActivityViewData items, the chart's scroll settings as a child view, free-form additional
 * values, lazily loaded extra child rows and an error text.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectRoadMapViewData : ViewData
    {
        [DataMember]
        public DateTime? ReportMinDate { get; set; }
        [DataMember]
        public DateTime? ReportMaxDate { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Guid Uuid { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RoadMapActivityViewData> Milestones { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProjectRoadMapChartInstanceSettingsViewData ChartSettings { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// Values are typed object, so DataContractSerializer can only write types it knows, such
        /// as primitives, or types registered as known types.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
        [DataMember]
        public string InvalidDateNowExceedsMaxDateError { get; set; }
    }
}
