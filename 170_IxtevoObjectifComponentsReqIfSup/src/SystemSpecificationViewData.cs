/*
 * Describes a specification by its name, stereotype details, current element state and spec
 * hierarchies, attached to SystemPackageViewData under AdditionalChildren like
 * SystemReqIfExchangeViewData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class SystemSpecificationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember, ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SystemSpecHierarchyViewData> SpecHierarchies { get; set; }
    }
}
