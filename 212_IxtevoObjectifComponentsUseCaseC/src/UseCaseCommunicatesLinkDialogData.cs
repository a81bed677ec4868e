using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseCommunicatesLink dialogs of UseCaseCommunicatesLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseCommunicatesLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets SemanticElement
        /// </summary>
        [DataMember]
        public UseCaseCommunicatesDialogData SemanticElement { get; set; }
    }
}
