using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseGeneralization dialogs of UseCaseGeneralizationLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseGeneralizationDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementViewData Element { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
