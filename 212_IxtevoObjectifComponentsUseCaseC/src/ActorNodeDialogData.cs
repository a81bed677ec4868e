using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for Actor dialogs of ActorNode objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ActorNodeDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets SemanticElement
        /// </summary>
        [DataMember]
        public ActorDialogData SemanticElement { get; set; }
    }
}
