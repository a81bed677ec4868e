/*
 * Node of the backlog view tree: a named view with its owner path and stereotype hierarchy, a
 * collection of leaf context elements, and a collection of compositions that each wrap another
 * node of this same type.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogBacklogViewViewData: ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogBacklogContextViewData> ContextElements { get; set; }
        [DataMember]
        public string OwnerPath { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogBacklogCompositionViewData> ChildCustomizedViewTypeCompositions { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
