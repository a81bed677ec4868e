using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    /// <summary>
    /// This type declares no members, so an instance serializes with only the data it inherits from
    /// ViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class BlueProjectViewData : ViewData
    {
    }
}
