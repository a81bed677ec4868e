/*
 * Describes one user linked to a project: working time, full name, identifier and a time stamp,
 * plus an open dictionary for extra values.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AssociatedProjectUserViewData : ViewData
    {
        [DataMember]
        public long WorkingTime { get; set; }
        
		[DataMember]
        public string DatabaseUserFullName { get; set; }
        
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
        
        /// <summary>
        /// Values are typed object, so any runtime type the data contract serializer does not
        /// already know must be registered as a known type, or serializing this record throws.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }
        
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
