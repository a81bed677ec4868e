/*
 * One value stream row in the value streams view: identifier, description, name and stereotype
 * hierarchy, its current state as a name, an id and raw icon bytes, and the linked project as a
 * child view with its own current state fields.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamsViewValueStreamViewData: ViewData
    {
        [DataMember]
        public string Identifier { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ValueStreamProjectViewData ValueStreamProject { get; set; }
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        [DataMember]
        public string CurrentStateName { get; set; }
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
