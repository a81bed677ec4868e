/*
 * Describes a conference: its participants as a child view collection, a name, and string ids for
 * the conference and a linked chat, plus a server endpoint string.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ConferenceViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ConferenceUserViewData> ConferenceUsers { get; set; }
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public String ConferenceId { get; set; }
        [DataMember]
        public String ServerEndpoint { get; set; }
        [DataMember]
        public String ChatId { get; set; }
    }
}
