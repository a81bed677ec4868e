using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for the UseCase dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the Name of this UseCase
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the UseCaseExtensionPointViewData contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseExtensionPointViewData> ExtensionPoints { get; set; }
        /// <summary>
        /// Gets or sets the AdditionalChildren contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
        /// <summary>
        /// Gets or sets the GoalViewData contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<DerivingGoalViewData> ChildGoalDerivedUseCaseRshps { get; set; }
        /// <summary>
        /// Gets or sets the Element
        /// </summary>
        [DataMember]
        public ElementStateViewData Element { get; set; }
        /// <summary>
        /// Gets or sets the CommunicatingActorViewData contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<CommunicatingActorViewData> CommunicatingActors { get; set; }
        /// <summary>
        /// Gets or sets the UseCaseStoryViewData contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseStoryViewData> UseCaseStories { get; set; }
        /// <summary>
        /// Gets or sets the BasicFlowViewData of this UseCase
        /// </summary>
        [DataMember]
        public UseCaseFlowViewData BasicFlow { get; set; }
        /// <summary>
        /// Gets or sets the ChildUseCaseAttachRships contained in this UseCase
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseAttachRshipViewData> ChildUseCaseAttachRships { get; set; }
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
        public bool IsFixed { get; set; }
        [DataMember]
        public string ShortDescription { get; set; }
        [DataMember]
        public bool Abstract { get; set; }
        [DataMember]
        public string PreCondition { get; set; }
        [DataMember]
        public string SuccessGuarantee { get; set; }
        [DataMember]
        public string MinimalGuarantee { get; set; }
        [DataMember]
        public string Identifier { get; set; }
        [DataMember]
        public long PlannedWorkload { get; set; }
        [DataMember]
        public EntityId ArchitectureComponentId { get; set; }
        [DataMember]
        public string ArchitectureComponentName { get; set; }
        [DataMember]
        public long AccumulatedPlannedWorkload { get; set; }
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
