/*
 * Project shown under a value stream in the value streams view: its name, status, stereotype
 * hierarchy and current state, given as a name, an id and raw icon bytes. The value stream entry
 * itself carries the same three current-state fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamProjectViewData: ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        [DataMember]
        public string CurrentStateName { get; set; }
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public ProjectStatusKind ProjectStatus { get; set; }
    }
}
