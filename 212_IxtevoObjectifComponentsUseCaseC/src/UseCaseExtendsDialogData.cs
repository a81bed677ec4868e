using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for UseCaseExtends dialogs of UseCaseExtendsLink objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseExtendsDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementViewData Element { get; set; }
        /// <summary>
        /// Gets or sets the UseCaseExtendsDialogExtensionPointViewData contained in this UseCaseExtends
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseExtendsDialogExtensionPointViewData> PossibleExtensionPoints { get; set; }
        /// <summary>
        /// Gets or sets the UseCaseExtendsDialogExtensionPointRelationshipViewData contained in this UseCaseExtends
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseExtendsDialogExtensionPointRelationshipViewData> ExtensionPointRelationships { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
        [DataMember]
        public string Note { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
