using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// A requirement reference as shown beneath a system package; the ViewDataExtension attribute
    /// attaches it to the AdditionalChildren member of SystemPackageViewData. RequirementId points
    /// at the referenced requirement, and ElementLockId and LockedByUserId describe the lock on the
    /// element. Renaming a member or changing the namespace changes the contract that
    /// DataContractSerializer reads and writes.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]

    public class RequirementReferenceViewData : ViewData
    {
        /// <summary>
        /// Gets or sets StereoTypeName.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets StereoType Id.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets StereoType Hierarchy.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets ElementLockId property
        /// </summary>
        /// 
        [DataMember]
        public EntityId ElementLockId { get; set; }

        /// <summary>
        /// Gets or sets LockedByUserId property
        /// </summary>
        /// 
        [DataMember]
        public EntityId LockedByUserId { get; set; }

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Requirement Id property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementId { get; set; }
    }
}
