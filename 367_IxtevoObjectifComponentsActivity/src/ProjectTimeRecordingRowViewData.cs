/*
 * Represents one project row in the time recording tree; OrganizationTimeRecordingRowViewData
 * lists rows of this type in Projects. A row carries its top-level activities as
 * ActivityTimeRecordingViewData under RootActivities, along with stereotype data, a ProjectKind
 * value and extra values. It has no behavior. Unlike the organization row, it has no collection of
 * child projects, so projects do not nest through this type.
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
    public class ProjectTimeRecordingRowViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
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
        /// Marked with the plain child-collection attribute, not the lazy one used for
        /// ChildOrganizations on the organization row; it is null unless set.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTimeRecordingViewData> RootActivities
        {
            get;
            set;
        }

        /// <summary>
        /// A single EntityId held per row; the class does not check it against any other member.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId CurrentProjectUserId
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
        /// Extra rows typed as the ViewData base, so any derived view data can be attached beside
        /// the activities.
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

        /// <summary>
        /// ProjectKind travels as is; the row has the same members for every kind.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind ProjectKind
        {
            get;
            set;
        }
    }
}
