using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for dialogs of UseCaseDiagram objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the DialogSettings of this UseCaseDiagram
        /// </summary>
        [DataMember]
        public DialogSettingsViewData DialogSettings { get; set; }
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementStateViewData Element { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string DiagramDescription { get; set; }
        [DataMember]
        public EntityId DiagramContextId { get; set; }
        [DataMember]
        public string DiagramContextName { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
