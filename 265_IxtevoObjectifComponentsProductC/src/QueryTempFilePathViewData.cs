/*
 * Carries a single temporary file path string, which stays null until a caller assigns it.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class QueryTempFilePathViewData : ViewData
    {
        [DataMember]
        public string TempFilePath { get; set; }
    }
}
