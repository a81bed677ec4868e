/*
 * Holds one spreadsheet value as text. ExcelPropertyViewData lists these in ExistingValues.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ExcelPropertyValueViewData : ViewData
    {
        [DataMember]
        public string ExcelValue { get; set; }
    }
}
