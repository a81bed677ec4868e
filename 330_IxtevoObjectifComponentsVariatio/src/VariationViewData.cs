using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas
{
    /// <summary>
    /// This class adds no members, so it serializes only what ViewData contributes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/VariationComponent/VariationViewDatas")]
    public class VariationViewData : ViewData
    {
    }
}
