/*
 * Holds only a name for the chat export dialog, serialized as a single data member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ExportChatDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
    }
}
