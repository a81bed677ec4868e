/*
 * Carries one project-user node of the per-user resource-assignment tree; it is the element type
 * of UserResourceAssignmentUserTreeViewData.ProjectUsers. Like the project tree node, it holds
 * activity resource children and per-day workload rows. It adds stereotype fields, project kind,
 * project status and project id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserResourceAssignmentProjectUserTreeViewData : ViewData
    {
        [DataMember] public string Name { get; set; }

        /// <summary>
        /// ActivityResources uses the same ResourceAssignmentActivityResourceTreeViewData element
        /// type as the project tree node, so both trees share one leaf shape.
        /// </summary>
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData> ActivityResources { get; set; }

        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityResourceWorkloadPerDayViewData> WorkloadsPerDay { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public ProjectKind ProjectKind { get; set; }

        [DataMember] public DateTime TimeStamp { get; set; }

        [DataMember] public EntityId ProjectId { get; set; }

        [DataMember] public ProjectStatusKind ProjectStatus { get; set; }
    }
}
