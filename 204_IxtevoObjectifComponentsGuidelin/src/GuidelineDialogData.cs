/*
 * Top-level serializable payload for a guideline dialog: a name plus a collection of chapter view
 * data, each of which carries its own links and reference items.
 */
using global::Ixtevo.Objectif.Components.GuidelineComponent;
using global::Ixtevo.RiaFramework.RiaViewData;
using global::System;
using global::System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelineDialogData : ViewData
    {
        [DataMember]
        public ViewDataCollection<GuidelineChapterViewData> Chapters { get;set; }

        [DataMember]
        public string Name { get; set; }
    }
}
