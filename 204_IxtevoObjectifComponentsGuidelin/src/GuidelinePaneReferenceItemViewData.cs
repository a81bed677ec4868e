using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    /// <summary>
    /// Adds no members. It is distinct from GuidelineReferenceItemViewData only by its contract
    /// name.
    /// </summary>
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelinePaneReferenceItemViewData : ViewData
    {
    }
}
