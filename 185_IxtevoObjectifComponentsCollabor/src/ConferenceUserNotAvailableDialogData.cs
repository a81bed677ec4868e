/*
 * Carries the text for a dialog reporting that a conference user is not available: a message and a
 * title, the title kept in the property spelled Titel.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ConferenceUserNotAvailableDialogData : ViewData
    {
        [DataMember]
        public String Message { get; set; }
        [DataMember]
        public String Titel { get; set; }
    }
}
