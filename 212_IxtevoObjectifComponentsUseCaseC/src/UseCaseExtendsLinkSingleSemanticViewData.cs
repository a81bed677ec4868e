using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseExtendsLinkSingleSemantic objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseExtendsLinkSingleSemanticViewData : ViewData
    {
        /// <summary>
        /// Gets or sets AssociatedExtensionPoints
        /// </summary>
        [DataMember]
        public ViewDataCollection<ExtensionPointViewData> AssociatedExtensionPoints { get; set; }
    }
}
