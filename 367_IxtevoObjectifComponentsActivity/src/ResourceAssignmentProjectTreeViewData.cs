/*
 * Carries one project node of the resource-assignment tree. It holds its activity resources as
 * children, ActivityResourceWorkloadPerDayViewData rows in WorkloadsPerDay, and a name and
 * timestamp, plus the shared AdditionalValues and AdditionalChildRows pair.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignmentProjectTreeViewData : ViewData
    {
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData> ActivityResources { get; set; }

        /// <summary>
        /// Nothing in this type links these per-day rows to the ActivityResources entries; the two
        /// collections sit side by side on the node.
        /// </summary>
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityResourceWorkloadPerDayViewData> WorkloadsPerDay { get; set; }

        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public DateTime TimeStamp { get; set; }
    }
}
