/*
 * Carries user detail fields as a serialized view-data contract: a database user id and full name,
 * a separate user id, a disabled flag and a timestamp.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityResourceProjectUserDetailViewData : ViewData
    {
        /// <summary>
        /// Values are typed as Object, so each value's runtime type must be one
        /// DataContractSerializer knows, or serialization throws.
        /// </summary>
        [DataMember]
        public Dictionary<string, Object> AdditionalValues { get; set; }

        [DataMember]
        public EntityId DatabaseUserId { get; set; }

        [DataMember]
        public Boolean UserIsDisabled { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public String DatabaseUserFullName { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }
    }
}
