/*
 * Chapter view data for the guideline pane, with the same text fields and position as the dialog
 * chapter type but holding pane-specific link and reference item collections.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    /// <summary>
    /// This type shares its contract namespace with the dialog types, so its distinct class name is
    /// what keeps the two contracts apart when serialized.
    /// </summary>
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneChapterViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<GuidelinePaneLinkViewData> FurtherLinks { get; set; }
        [DataMember]
        public ViewDataCollection<GuidelinePaneReferenceItemViewData> References { get; set; }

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
