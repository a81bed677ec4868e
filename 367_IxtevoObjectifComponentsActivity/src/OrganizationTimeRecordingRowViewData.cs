/*
 * Represents one organization row of a time recording tree, as a recursive data contract. Each row
 * lists its projects as ProjectTimeRecordingRowViewData under Projects and its sub-organizations
 * as further rows of this same type under ChildOrganizations, so the tree can be any depth.
 * OrganizationTimeRecordingViewData holds the top row in RootOrganization, and each project row
 * holds RootActivities. Data therefore runs from organization to project to activity. The class
 * itself has no behavior.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationTimeRecordingRowViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// The OrganizationKind value is carried as is; a row has the same members whatever its
        /// kind.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind OrganizationKind
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        /// <value>gets or sets name</value>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Projects uses the plain child-collection attribute, while ChildOrganizations below uses
        /// the lazy one.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingRowViewData> Projects
        {
            get;
            set;
        }

        /// <summary>
        /// The element type is this class itself. The DataContract attribute sets no IsReference,
        /// so unless the serializer is configured to keep object references, a row that appears
        /// among its own descendants makes serialization fail on the cycle.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingRowViewData> ChildOrganizations
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.Dictionary<string, object> AdditionalValues
        {
            get;
            set;
        }

        /// <summary>
        /// Extra rows typed as the ViewData base, so any derived view data can be attached next to
        /// projects and child organizations.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeName
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String StereoTypeHierarchy
        {
            get;
            set;
        }
    }
}
