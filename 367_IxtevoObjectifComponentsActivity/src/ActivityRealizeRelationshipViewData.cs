/*
 * Carries one relationship row under an activity; it is the element type of
 * ChildActivityRealizeReqRships. The row holds identity, state and workload fields, plus its
 * assigned project users both as a child collection and as a single string.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityRealizeRelationshipViewData : ViewData
    {
        [DataMember] public EntityId RequirementId { get; set; }

        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] [LazyViewDataChildViewCollection] public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember] public EntityId StereoTypeId { get; set; }

        [DataMember] public EntityId CurrentStateId { get; set; }

        [DataMember] public long Workload { get; set; }

        [DataMember] public string StereoTypeName { get; set; }

        [DataMember] public byte[] CurrentStateIcon { get; set; }

        [DataMember] public string CurrentStateName { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public double RelativeWorkload { get; set; }

        [DataMember] public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// AssociatedProjectUserViews and AssociatedProjectUsers are separate members. Nothing here
        /// keeps the string in step with the collection, so whoever fills the row must set both.
        /// </summary>
        [DataMember] [ViewDataChildViewCollection] public ViewDataCollection<AssociatedProjectUserViewData> AssociatedProjectUserViews { get; set; }

        [DataMember] public string AssociatedProjectUsers { get; set; }

        [DataMember] public DateTime TimeStamp { get; set; }

        [DataMember] public DateTime RequirementTimeStamp { get; set; }
    }
}
