/*
 * Root payload for the guideline pane; unlike the dialog payload, it carries only the chapter
 * collection and no name.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneData : ViewData
    {
        [DataMember]
        public ViewDataCollection<GuidelinePaneChapterViewData> Chapters { get; set; }
    }
}
