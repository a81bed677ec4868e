using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseExtendsLink dialogs of UseCaseExtendsLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseExtendsLinkDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets SemanticElement
        /// </summary>
        [DataMember]
        public UseCaseExtendsDialogData SemanticElement { get; set; }
    }
}
