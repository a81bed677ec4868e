/*
 * Flat serializable record for one context element of a backlog view: its name and id, its
 * stereotype, the project it belongs to, two flags and a position value. It holds no child views,
 * so it is a leaf of the backlog view tree.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogBacklogContextViewData: ViewData
    {
        /// <summary>
        /// Plain bool flags with no default set here, so an unset value serializes as false.
        /// </summary>
        [DataMember]
        public bool Hierarchical { get; set; }
        [DataMember]
        public bool IsSource { get; set; }
        [DataMember]
        public string ContextElementName { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public EntityId ContextElementId { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public EntityId ElementPositionId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public EntityId ProjectId { get; set; }
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public string ProjectStereoTypeHierarchy { get; set; }
    }
}
