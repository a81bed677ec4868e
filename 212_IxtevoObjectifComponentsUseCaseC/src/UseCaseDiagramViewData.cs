using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseDiagram objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the AdditionalChildren contained in this UseCaseDiagram
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }
        /// <summary>
        /// Gets or sets CurrentElementStateView of this UseCaseDiagram
        /// </summary>
        [DataMember]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
