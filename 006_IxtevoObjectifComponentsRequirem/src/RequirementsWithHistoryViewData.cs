/*
 * Root of the requirements-with-history view. It holds a single root package, grid column
 * definitions from the tree query component, customized view settings and a workload unit, along
 * with a name, a hierarchy and extra values.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsWithHistoryViewData : ViewData
    {
        /// <summary>
        /// A single child view; the rest of the tree hangs off this package's Requirements and
        /// Packages collections.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementsWithHistoryPackageViewData Package { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        /// <summary>
        /// An enum value; when unset it takes the enum's zero value.
        /// </summary>
        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }
    }
}
