/*
 * Represents one row of a project-user activity tree: an activity with its dates, workload,
 * stereotype, kind, timestamp and many cost and budget figures. Child activities nest recursively
 * through a lazy collection of the same type. Beside them sit lazy additional rows of any ViewData
 * and a plain child collection of activity resources. Every member is a plain serialized
 * auto-property, and none of the figures is computed in this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProjectUserTreeViewData : ViewData
    {
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        /// <summary>
        /// The collection is recursive, since each child is again an
        /// ActivityProjectUserTreeViewData, so the tree can be any depth. It is marked with the
        /// lazy attribute and uses the lazy collection type.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ActivityProjectUserTreeViewData> ChildActivities { get; set; }

        /// <summary>
        /// The rows are typed as the base ViewData, so rows of any derived view-data type can sit
        /// in this collection next to the child activities.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// Unlike the two collections above, resources use the plain child view collection, not the
        /// lazy one.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityResourceProjectUserTreeViewData> ActivityResources { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Position is an unconstrained Int64, and this class does not enforce ordering or
        /// uniqueness among siblings.
        /// </summary>
        [DataMember]
        public Int64 Position { get; set; }

        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        /// <summary>
        /// Workload, FixedPlannedWorkload and WorkloadFromRequirements are separate Int64 values,
        /// and none of them is derived from another here.
        /// </summary>
        [DataMember]
        public Int64 Workload { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }

        [DataMember]
        public Int64 FixedPlannedWorkload { get; set; }

        [DataMember]
        public ActivitySchedulingKind SchedulingKind { get; set; }

        [DataMember]
        public Int64 WorkloadFromRequirements { get; set; }

        [DataMember]
        public ActivityKind ActivityKind { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Each cost is an independent double, and planned, actual, cumulated and remaining figures
        /// are not derived from one another in this class. Any consistency between them depends on
        /// whoever fills them.
        /// </summary>
        [DataMember]
        public double InternalPersonalPlannedCosts { get; set; }

        [DataMember]
        public double InternalPersonalActualCosts { get; set; }

        [DataMember]
        public double InternalPersonalPlannedCumulatedCosts { get; set; }

        [DataMember]
        public double ExternalPersonalPlannedCumulatedCosts { get; set; }

        [DataMember]
        public double ExternalPersonalActualCosts { get; set; }

        [DataMember]
        public double ExternalPersonalPlannedCosts { get; set; }

        [DataMember]
        public double AdditionalPlannedCosts { get; set; }

        [DataMember]
        public double AdditionalPlannedCumulatedCosts { get; set; }

        [DataMember]
        public double AdditionalActualCosts { get; set; }

        [DataMember]
        public double AdditionalActualCumulatedCosts { get; set; }

        [DataMember]
        public double InternalPersonalActualCumulatedCosts { get; set; }

        [DataMember]
        public double ExternalPersonalActualCumulatedCosts { get; set; }

        /// <summary>
        /// The budget figures are plain doubles stored as given, with no checks between them.
        /// </summary>
        [DataMember]
        public double CumulatedBudget { get; set; }

        [DataMember]
        public double DistributedBudget { get; set; }

        [DataMember]
        public double FreeBudget { get; set; }

        [DataMember]
        public double RemainingInternalPersonalPlannedCosts { get; set; }

        [DataMember]
        public double RemainingExternalPersonalPlannedCosts { get; set; }

        [DataMember]
        public double RemainingAdditionalPlannedCosts { get; set; }

        [DataMember]
        public double RemainingInternalPersonalCosts { get; set; }

        [DataMember]
        public double RemainingExternalPersonalCosts { get; set; }

        [DataMember]
        public double RemainingAdditionalPlannedCumulatedCosts { get; set; }

        [DataMember]
        public double AdditionalPlannedRemainingCosts { get; set; }
    }
}
