using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for ActorGeneralizationLink dialogs of ActorGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ActorGeneralizationLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets SemanticElement
        /// </summary>
        [DataMember]
        public ActorGeneralizationDialogData SemanticElement { get; set; }
    }
}
