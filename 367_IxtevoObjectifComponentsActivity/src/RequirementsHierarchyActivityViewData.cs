/*
 * Top-level data for a requirements hierarchy view: a name, grid columns, customized settings, a
 * value bag and a stereotype hierarchy string. It also holds the default working time per day and
 * the workload and time units. The tree itself hangs off Package: packages nest packages and
 * requirements, and requirements lead on to realizing activities and contained requirements.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RequirementsHierarchyActivityViewData : ViewData
    {
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        /// <summary>
        /// A single child view forming the root of the tree; its own Packages and Requirements
        /// collections are declared as LazyViewDataCollection, unlike this member.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementsHierarchyPackageViewData Package { get; set; }

        [DataMember]
        public long DefaultWorkingTimePerDay { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// WorkloadUnit and TimeUnit travel once at this level, while realizing activity rows carry
        /// their own WorkloadUnit and DurationUnit.
        /// </summary>
        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember]
        public TimeUnit TimeUnit { get; set; }
    }
}
