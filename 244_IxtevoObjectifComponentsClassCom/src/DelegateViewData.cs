/*
 * Represents a delegate with its name, stereotype name, id and hierarchy, and a position with its
 * position id.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The extension attribute names SystemPackageViewData by a full type name string and the
    /// member AdditionalChildren; both are strings the compiler does not check, so renaming that
    /// type or member requires editing this attribute.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class DelegateViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
