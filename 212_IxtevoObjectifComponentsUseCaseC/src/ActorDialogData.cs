using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for the Actor dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ActorDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the CommunicatingUseCaseViewData contained in this Actor
        /// </summary>
        [DataMember]
        public ViewDataCollection<CommunicatingUseCaseViewData> CommunicatingUseCases { get; set; }
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementStateViewData Element { get; set; }
        /// <summary>
        /// Gets or sets DialogSettingsViewData containing the last selected dialog tab of this Element
        /// </summary>
        [DataMember]
        public DialogSettingsViewData DialogSettings { get; set; }
        /// <summary>
        /// Gets or sets ElementDialogHistoryViewData containing the last n visited dialog tabs of this Element
        /// </summary>
        [DataMember]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool Abstract { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Identifier { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
