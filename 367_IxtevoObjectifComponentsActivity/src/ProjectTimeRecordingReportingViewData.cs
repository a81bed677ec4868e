/*
 * Serializable top of the time recording report: scaled cost and view settings as child views, the
 * project user rows that form the tree below it, a time scale unit, extra values, a name and the
 * grid columns.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectTimeRecordingReportingViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ScaledCostSettingsViewData ScaledCostSettings { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectTimeRecordingReportingProjectUserTreeViewData> ProjectUsers { get; set; }
        /// <summary>
        /// WorkingTimePerIntervalViewData also carries its own TimeScaleUnit, so each interval
        /// entry states its scale apart from this one.
        /// </summary>
        [DataMember]
        public TimeScaleUnit TimeScaleUnit { get; set; }
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }
    }
}
