/*
 * Carries a detail row for a project user in resource assignment. It holds an open
 * AdditionalValues dictionary, the project id and a timestamp, which stays DateTime.MinValue if
 * never set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ResourceAssignemntProjectUserDetailViewData : ViewData
    {
        [DataMember] public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember] public EntityId ProjectId { get; set; }

        [DataMember] public DateTime TimeStamp { get; set; }
    }
}
