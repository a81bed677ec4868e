/*
 * Package node for a requirements-with-history tree. It holds a name, a stereotype name, id and
 * hierarchy, and a timestamp. It also holds lazily loaded requirement rows, sub-packages of its
 * own type, and the extra-values and extra-rows pair.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsWithHistoryPackageViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsWithHistoryRequirementViewData> Requirements { get; set; }

        /// <summary>
        /// Self-typed, so packages nest recursively; the root package is held by
        /// RequirementsWithHistoryViewData.Package.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsWithHistoryPackageViewData> Packages { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so it is DateTime.MinValue when not set.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
