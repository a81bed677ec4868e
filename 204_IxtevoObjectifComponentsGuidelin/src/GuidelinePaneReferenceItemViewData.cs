/*
 * Reference item shown in a guideline pane chapter: the referenced element's id and name, plus its
 * stereotype's id, name and hierarchy string, all serialized as data members.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneReferenceItemViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId ReferencedElementId { get; set; }
        [DataMember]
        public EntityId ReferencedElementStereoTypeId { get; set; }
        /// <summary>
        /// The stereotype hierarchy is held as a single string, not a collection.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
