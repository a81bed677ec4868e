using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.GuidelineComponent;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas
{
    /// <summary>
    /// Adds no members, so only ViewData's members go over the wire. The type still has its own
    /// contract name.
    /// </summary>
    [DataContract(Namespace = "http://viewdata.example/Objectif/Components/GuidelineComponent/GuidelineViewDatas")]
    public class GuidelineLinkViewData : ViewData
    {
    }
}
