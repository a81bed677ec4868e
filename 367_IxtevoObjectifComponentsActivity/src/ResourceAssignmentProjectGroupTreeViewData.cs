/*
 * Describes a project-group node of the resource-assignment tree, holding
 * ResourceAssignmentActivityResourceTreeViewData rows, per-day workloads and extra values. The
 * nested ViewModelPropertyNames class exposes the ActivityResources name as a constant.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignmentProjectGroupTreeViewData : ViewData
    {
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourceAssignmentActivityResourceTreeViewData> ActivityResources
        {
            get;
            set;
        }

        /// <summary>
        /// Uses ActivityResourceWorkloadPerDayViewData, a different type from the
        /// ResourceWorkloadPerDayViewData held by ProjectResourceWorkloadViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceWorkloadPerDayViewData> WorkloadsPerDay { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Role names of the child collections, as the view type compositions name them.
        /// </summary>
        public static class ViewModelPropertyNames
        {
            /// <summary>
            /// Equals the name of the ActivityResources property above, so renaming that property
            /// without changing this string makes the two differ.
            /// </summary>
            public const string ActivityResources = "ActivityResources";
        }
    }
}
