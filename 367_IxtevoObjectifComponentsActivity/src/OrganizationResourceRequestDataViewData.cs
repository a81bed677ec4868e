/*
 * Serializable view-data leaf for one resource request under a pool. It holds optional start and
 * end dates, an integer work time, the owning project's id and kind, a loose value bag and lazily
 * loaded extra rows. It only carries values: no member checks that DateFrom precedes DateTo or
 * relates WorkTime to that span.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// All the view-data types here share this data-contract namespace, so they serialize into one
    /// XML namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class OrganizationResourceRequestDataViewData : ViewData
    {
        /// <summary>
        /// From
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// To
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Working time
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 WorkTime { get; set; }

        /// <summary>
        /// The project id the request belongs to
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Keys are free-form strings and the values are untyped.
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
        /// Project kind
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ProjectKind ProjectKind
        {
            get;
            set;
        }
    }
}
