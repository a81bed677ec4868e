/*
 * Describes a road map as a data contract: a named list of RoadMapActivityViewData entries under
 * Milestones, chart settings, a report date range, a Guid, and a string member named for an error
 * message. There is no behavior; filling Milestones, checking the dates and setting the message
 * are all done outside this class. Unlike OrganizationRoadMapChartInstanceDialogData, both report
 * dates here are non-nullable.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationRoadMapViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Milestones and ChartSettings start as null, since no constructor creates them and
        /// deserialization runs none.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.RoadMapActivityViewData> Milestones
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
        /// The element type is the ViewData base, so rows of different derived types can sit side
        /// by side in this collection.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildRows
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationRoadMapChartInstanceSettingsViewData ChartSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing in this class assigns the Guid, so whoever creates an instance must set it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid Uuid
        {
            get;
            set;
        }

        /// <summary>
        /// Non-nullable dates cannot express a missing bound: an unset value is DateTime.MinValue.
        /// A null from the nullable dates of the dialog data has no direct counterpart here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ReportMinDate
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ReportMaxDate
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
        /// A plain string holding a message; this class neither fills nor checks it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String InvalidDateNowExceedsMaxDateError
        {
            get;
            set;
        }
    }
}
