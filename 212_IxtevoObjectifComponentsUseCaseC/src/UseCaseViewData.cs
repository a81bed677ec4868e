using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCase objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseViewData : ViewData
    {
        /// <summary>
        /// Gets or sets CurrentElementStateView of this UseCase
        /// </summary>
        [DataMember]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
        /// <summary>
        /// Gets or sets the AdditionalChildren contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId ArchitectureComponentId { get; set; }
    }
}
