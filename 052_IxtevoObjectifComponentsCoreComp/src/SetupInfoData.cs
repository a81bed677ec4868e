/*
 * Pairs two product infos for setup, a current one and an extended one, each a child view of the
 * same ProductInfoData type.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SetupInfoData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ProductInfoData CurrentProductInfo { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ProductInfoData ExtendedProductInfo { get; set; }
    }
}
