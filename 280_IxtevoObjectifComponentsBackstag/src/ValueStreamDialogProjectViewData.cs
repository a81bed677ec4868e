/*
 * Project details for the single value stream dialog: short name, note, status, name and
 * stereotype, plus an element state child view of the core element state type. Unlike the creation
 * dialog's project data, it carries a note and a short name but no stereotype hierarchy.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamDialogProjectViewData: ViewData
    {
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public ProjectStatusKind ProjectStatus { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }
}
