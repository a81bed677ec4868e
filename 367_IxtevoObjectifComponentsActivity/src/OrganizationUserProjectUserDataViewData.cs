using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// A user's membership in a single project, with that project's calendar for the user.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationUserProjectUserDataViewData : ViewData
    {
        /// <summary>
        /// Values typed as object need serializer-known types.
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

        /// <summary>
        /// The project user calendar
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public ProjectUserCalendarViewData ProjectUserCalendar { get; set; }

        /// <summary>
        /// Project kind
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ProjectKind ProjectKind
        {
            // Lets the client split planned time into organization projects and other projects,
            // matching the data point categories.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public DateTime TimeStamp
        {
            // A DateTime stamp for this row, sent as is by the serializer.
            get;
            set;
        }

        /// <summary>
        /// The project id the ressource belongs to
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectId
        {
            // The project this membership belongs to.
            get;
            set;
        }
    }
}
