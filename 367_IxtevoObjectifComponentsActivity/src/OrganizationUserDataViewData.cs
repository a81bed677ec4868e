/*
 * Serializable view-data node for one organization user. It nests the user's calendar, one row for
 * each project the user is assigned to, a loose value bag and lazily loaded extra rows, and holds
 * no logic.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationUserDataViewData : ViewData
    {
        /// <summary>
        /// This is a single child view, unlike the collection-typed members.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public UserCalendarViewData UserCalendar { get; set; }

        [System.Runtime.Serialization.DataMember]
        public Dictionary<string, object> AdditionalValues
        { get; set; }

        /// <summary>
        /// Each project-user row carries its own calendar, project id and project kind.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<OrganizationUserProjectUserDataViewData> ProjectUsers
        { get; set; }

        /// <summary>
        /// Additional child rows
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }
}
