/*
 * Represents one conference participant by full name only, as a single serialized string member.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ConferenceUserViewData : ViewData
    {
        [DataMember]
        public String FullName { get; set; }
    }
}
