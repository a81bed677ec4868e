/*
 * A value stream offered as a source for backlog assignment, identified by its project's name, id
 * and stereotype hierarchy. Its backlogs and its packages are kept in two separate child
 * collections of the same recursive package node type.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogSourceValueStreamViewData: ViewData
    {
        [DataMember]
        public string ValueStreamProjectName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId ValueStreamProjectId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogPackageViewData> ProjectBacklogs { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogPackageViewData> ProjectPackages { get; set; }
        [DataMember]
        public string ValueStreamProjectStereoTypeHierarchy { get; set; }
    }
}
