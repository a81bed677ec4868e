using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    /// <summary>
    /// This type declares no data members, so it serializes with only what ViewData itself carries.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class ImportStatusViewData : ViewData
    {
    }
}
