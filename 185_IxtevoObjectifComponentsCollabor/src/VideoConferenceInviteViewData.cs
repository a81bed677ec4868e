/*
 * Describes an invitation to a video conference: the name of its creator, in the property spelled
 * CreaterName, and whether camera and microphone are enabled.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class VideoConferenceInviteViewData : ViewData
    {
        [DataMember]
        public String CreaterName { get; set; }
        [DataMember]
        public Boolean IsCameraEnabled { get; set; }
        [DataMember]
        public Boolean IsMicrophoneEnabled { get; set; }
    }
}
