using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    /// <summary>
    /// Adds no members to ViewData. It is kept separate from GuidelineLinkViewData under its own
    /// contract name.
    /// </summary>
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneLinkViewData : ViewData
    {
    }
}
