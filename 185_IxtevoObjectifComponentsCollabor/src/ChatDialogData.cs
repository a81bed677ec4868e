/*
 * Carries the data for a chat dialog as a data-contract view data object. It holds a name, the
 * project groups and users taking part, an icon as raw bytes and one element held as a single
 * child view.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CollaborationComponent/CollaborationViewDatas")]
    public class ChatDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatProjectGroupViewData> ChatProjectGroups { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ChatUserViewData> ChatUsers { get; set; }
        /// <summary>
        /// The icon travels as a raw byte array. No image format is checked here, so whatever bytes
        /// are set are serialized unchanged.
        /// </summary>
        [DataMember] public byte[] ChatIcon { get; set; }
        [DataMember, ViewDataChildView]
        public SimpleElementViewData CreatedFromElement { get; set; }
    }
}
