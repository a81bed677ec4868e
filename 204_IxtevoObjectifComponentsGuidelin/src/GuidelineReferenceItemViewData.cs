/*
 * Reference item for a dialog chapter's ChildReferenceItems: the element id, its name and a
 * stereotype hierarchy string, without the separate stereotype id and name that the pane version
 * carries.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelineReferenceItemViewData : ViewData
    {
        [DataMember]
        public EntityId ElementId { get; set; }
        [DataMember]
        public string ElementName { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
