/*
 * Root of a serializable view-data tree for organization resource planning. It gathers the
 * organization's users, its resource pools (each holding resource requests), project calendars and
 * user calendars, along with a loose value bag and lazily loaded extra rows. Only properties are
 * declared, with no initializers, so whoever builds the tree fills each collection.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourceDataViewData : ViewData
    {
        /// <summary>
        /// Each user entry also nests its own calendar and its project-user rows.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationUserDataViewData> Users
        { get; set; }

        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationResourcePoolDataViewData> ResourcePools
        { get; set; }

        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectCalendarViewData> ProjectCalendars
        { get; set; }

        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserCalendarViewData> UserCalendars
        { get; set; }

        /// <summary>
        /// Values are typed object, so the producer, not this contract, decides what they hold.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, object> AdditionalValues
        { get; set; }

        /// <summary>
        /// Additional child rows
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
