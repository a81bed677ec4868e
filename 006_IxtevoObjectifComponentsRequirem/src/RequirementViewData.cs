/*
 * Defines two serializable view data types for requirements with history: a requirement row and
 * its revision rows, which hang under the requirement through Revisions. Both types use the same
 * data contract namespace and carry the same display fields: identifier, name, stereotype, and
 * current state with its icon. Each also has an open AdditionalValues dictionary and an
 * AdditionalChildRows collection of base ViewData, for values and rows that have no typed member.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsWithHistoryRequirementViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Revisions is marked with the lazy child collection attribute, unlike
        /// AssociatedProjectUserViews, which uses the plain child collection attribute.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<RequirementsWithHistoryRequirementRevisionViewData> Revisions { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsWithHistoryAssociatedProjectUserViewData> AssociatedProjectUserViews { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// This single string is serialized alongside the typed AssociatedProjectUserViews
        /// collection, so both may need updating together.
        /// </summary>
        [DataMember]
        public string AssociatedProjectUsers { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Entries are typed object, so each value's runtime type must be one the data contract
        /// serializer can handle when the row is sent.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsWithHistoryRequirementRevisionViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Each revision nests one history entry as a child view, next to its own Date, UserName
        /// and Description fields.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Only the revision type has EntityVersion; the parent requirement row carries TimeStamp
        /// but no version.
        /// </summary>
        [DataMember]
        public long EntityVersion { get; set; }

        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
