using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseGeneralizationLinkViewData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCaseGeneralization
        /// </summary>
        [DataMember]
        public UseCaseGeneralizationLinkSingleSemanticViewData UseCaseGeneralization { get; set; }
    }
}
