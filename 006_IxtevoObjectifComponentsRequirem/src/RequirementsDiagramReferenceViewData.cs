using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for view data of "RequirementsDiagramReference" stereotype.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class RequirementsDiagramReferenceViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        /// 
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName property.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the RequirementsDiagramId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId RequirementsDiagramId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy property.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
