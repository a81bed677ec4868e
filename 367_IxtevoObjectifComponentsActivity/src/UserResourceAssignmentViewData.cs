/*
 * Forms the root of a user resource-assignment view: a collection of
 * UserResourceAssignmentUserTreeViewData nodes plus grid columns, view settings and a stereotype
 * hierarchy string. It parallels ProjectResourceActivityAssignmentViewData, which shares the
 * GridColumns, Settings, Name and StereoTypeHierarchy members but nests project-based nodes
 * instead.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserResourceAssignmentViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserResourceAssignmentUserTreeViewData> Users { get; set; }

        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
