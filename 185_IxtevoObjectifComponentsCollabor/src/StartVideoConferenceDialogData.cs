/*
 * Carries the camera and microphone choices for starting a video conference as two independent
 * serialized flags.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class StartVideoConferenceDialogData : ViewData
    {
        [DataMember]
        public Boolean IsCameraEnabled { get; set; }
        [DataMember]
        public Boolean IsMicrophoneEnabled { get; set; }
    }
}
