/*
 * Serializable name and URL pair used in a pane chapter's FurtherLinks; it has the same members as
 * the dialog link type but is its own contract.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneLinkViewData : ViewData
    {
        [DataMember]
        public string Url { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
