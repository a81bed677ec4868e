/*
 * Holds one guideline chapter as serializable view data: its text fields, its position, and two
 * nested collections of link and reference items, which are view data types in the same contract
 * namespace.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelineChapterViewData : ViewData
    {
        /// <summary>
        /// No DataMember here sets an explicit Name, so renaming a property changes its serialized
        /// member name.
        /// </summary>
        [DataMember]
        public ViewDataCollection<GuidelineLinkViewData> FurtherLinks { get; set; }
        [DataMember]
        public ViewDataCollection<GuidelineReferenceItemViewData> ChildReferenceItems { get; set; }

        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public string Headline { get; set; }
        [DataMember]
        public string Subheadline { get; set; }
        [DataMember]
        public string Content { get; set; }
        [DataMember]
        public string ElementLinkLabel { get; set; }
        [DataMember]
        public string LinkLabel { get; set; }
    }
}
