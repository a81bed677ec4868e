/*
 * Asks for resource time intervals between FromDate and ToDate for a set of project users, and
 * carries only these inputs.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceTimeIntervalRequestViewData : ViewData
    {
        [DataMember]
        public DateTime FromDate { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// The ids are a plain List of EntityId, and a null or empty list is neither rejected nor
        /// treated specially here.
        /// </summary>
        [DataMember]
        public List<EntityId> ProjectUserIds { get; set; }
    }
}
