/*
 * Forms the top level of a time recording view: one RootOrganization row, from which the
 * organization, project and activity tree hangs. Beside it sit grid columns, time recording
 * settings and a list of CostCenterTimeRecordingViewData. The class only holds these parts. It
 * does not link cost centers to rows in the tree or keep the columns in step with row values.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationTimeRecordingViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// A single root, not a collection, so a view carries one organization tree; if it is null,
        /// no rows come from this member.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingRowViewData RootOrganization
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
        /// Column definitions from the TreeQuery component, held beside the rows; nothing here
        /// checks that rows have values for each column.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.TimeRecordingInstanceSettingsViewData TimeRecordingSettings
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
        /// CostCenters sits on the view, not inside a row, so it is serialized once per view rather
        /// than once per organization.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.CostCenterTimeRecordingViewData> CostCenters
        {
            get;
            set;
        }
    }
}
