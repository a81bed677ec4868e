/*
 * Pairs one property value with the spreadsheet value that stands for it.
 * ArtefactPropertyToExcelColumnViewData keeps these in ExistingValueMappings.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class PropertyValueToExcelValueMappingViewData : ViewData
    {
        [DataMember]
        public string PropertyValue { get; set; }

        [DataMember]
        public string ExcelValue { get; set; }
    }
}
