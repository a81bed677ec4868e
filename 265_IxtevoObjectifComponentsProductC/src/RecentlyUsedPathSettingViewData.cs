/*
 * Holds one recently used file path as a setting value. The string is null until assigned.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class RecentlyUsedPathSettingViewData : ViewData
    {
        [DataMember]
        public string FilePath { get; set; }
    }
}
