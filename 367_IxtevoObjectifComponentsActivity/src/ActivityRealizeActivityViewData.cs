/*
 * Carries one activity row of the realization tree between tiers as a data contract. Besides
 * identity, state, scheduling and workload fields, it holds a long set of cost and budget doubles.
 * ChildActivities holds further instances of this same type, so rows nest to any depth, and
 * ChildActivityRealizeReqRships holds relationship rows under each activity. Only members marked
 * DataMember are serialized. With no Order set, they go out in ordinal name order after the base
 * ViewData members. For example, ActivityKind comes before AdditionalActualCosts because 'c' sorts
 * before 'd'.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// The contract namespace becomes part of the serialized element names, so changing it breaks
    /// exchange with any peer still built against the current value.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRealizeActivityViewData : ViewData
    {
        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public EntityId CurrentStateId { get; set; }

        [DataMember] public long Position { get; set; }

        /// <summary>
        /// ViewDataCollection members carry ViewDataChildViewCollection and LazyViewDataCollection
        /// members carry LazyViewDataChildViewCollection; every type here keeps that pairing, so
        /// follow it when adding members.
        /// </summary>
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<ActivityRealizeRelationshipViewData> ChildActivityRealizeReqRships { get; set; }

        /// <summary>
        /// Values are typed as object, so each stored value must be of a type the serializer can
        /// resolve as a known type, otherwise serializing the whole row fails.
        /// </summary>
        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ActivityRealizeActivityViewData> ChildActivities { get; set; }

        [DataMember] public long Workload { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        /// <summary>
        /// Icon bytes travel as they are and are written as base64 text.
        /// </summary>
        [DataMember] public byte[] CurrentStateIcon { get; set; }

        [DataMember] public string CurrentStateName { get; set; }

        [DataMember] public WorkloadUnit WorkloadUnit { get; set; }

        [DataMember] public TimeUnit DurationUnit { get; set; }

        [DataMember] public long Duration { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        [DataMember] public long FixedPlannedWorkload { get; set; }

        [DataMember] public ActivitySchedulingKind SchedulingKind { get; set; }

        [DataMember] public long WorkloadFromRequirements { get; set; }

        [DataMember] public ActivityKind ActivityKind { get; set; }

        /// <summary>
        /// Left unset, this holds DateTime.MinValue, and the long and double members hold 0, since
        /// these auto-properties have no initializers.
        /// </summary>
        [DataMember] public DateTime TimeStamp { get; set; }

        [DataMember] public double InternalPersonalActualCosts { get; set; }

        [DataMember] public double InternalPersonalPlannedCumulatedCosts { get; set; }

        [DataMember] public double ExternalPersonalPlannedCumulatedCosts { get; set; }

        [DataMember] public double ExternalPersonalActualCosts { get; set; }

        [DataMember] public double ExternalPersonalPlannedCosts { get; set; }

        [DataMember] public double AdditionalPlannedCosts { get; set; }

        [DataMember] public double AdditionalPlannedCumulatedCosts { get; set; }

        [DataMember] public double AdditionalActualCosts { get; set; }

        [DataMember] public double AdditionalActualCumulatedCosts { get; set; }

        [DataMember] public double InternalPersonalActualCumulatedCosts { get; set; }

        [DataMember] public double ExternalPersonalActualCumulatedCosts { get; set; }

        [DataMember] public double CumulatedBudget { get; set; }

        [DataMember] public double DistributedBudget { get; set; }

        [DataMember] public double FreeBudget { get; set; }
        [DataMember] public double RemainingInternalPersonalPlannedCosts { get; set; }

        [DataMember] public double RemainingExternalPersonalPlannedCosts { get; set; }

        [DataMember] public double RemainingAdditionalPlannedCosts { get; set; }

        [DataMember] public double InternalPersonalPlannedCosts { get; set; }

        [DataMember] public double RemainingInternalPersonalCosts { get; set; }

        [DataMember] public double RemainingExternalPersonalCosts { get; set; }

        [DataMember] public double RemainingAdditionalPlannedCumulatedCosts { get; set; }

        [DataMember] public double AdditionalPlannedRemainingCosts { get; set; }
    }
}
