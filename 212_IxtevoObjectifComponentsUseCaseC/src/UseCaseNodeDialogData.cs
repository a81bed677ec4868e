using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCase dialogs of UseCaseNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseNodeDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets SemanticElement
        /// </summary>
        [DataMember]
        public UseCaseDialogData SemanticElement { get; set; }
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public double X { get; set; }
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public bool ExtensionPointsVisible { get; set; }
        [DataMember]
        public bool IsExpanded { get; set; }
    }
}
