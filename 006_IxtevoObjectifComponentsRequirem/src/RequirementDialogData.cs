/*
 * Carries everything a requirement dialog shows and edits in one serializable object. That covers
 * the text fields, the workload numbers and the flags. It also covers many child collections for
 * linked items: satisfied-by elements, derivations in both directions, containment in both
 * directions, dependencies in both directions, realizing activities, attachments, project users,
 * and derivations from use cases, goals and mail. Single child views carry the variation, the
 * element state, the descriptive links, the dialog settings and the history. AdditionalChildren is
 * an extension collection typed as the base ViewData, so other parts can add entries to it without
 * this class naming their types.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDialogData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Each relationship collection holds only its own child type. For instance, SatisfiedBy
        /// holds only RequirementDialogSatisfiedByViewData entries.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogSatisfiedByViewData> SatisfiedBy { get; set; }

        /// <summary>
        /// DerivedFrom and Deriving are the two directions of derivation. Their entries expose the
        /// other requirement as TargetRequirement and SourceRequirement respectively.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogDerivedFromViewData> DerivedFrom { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogDerivingViewData> Deriving { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so it can hold view data of any type.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DerivedByUseCaseViewData> ChildUseCaseDerivedReqRshps { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DerivingGoalViewData> ChildGoalDeriveReqRshps { get; set; }

        [DataMember]
        public string SourceOther { get; set; }

        [DataMember]
        public string ApproachAndReason { get; set; }

        [DataMember]
        public string RiskDescription { get; set; }

        [DataMember]
        public string RiskEstimation { get; set; }

        [DataMember]
        public string Procedures { get; set; }

        /// <summary>
        /// PlannedWorkload, AccumulatedPlannedWorkload and TicksPerDay are raw longs. No conversion
        /// between them happens in this class.
        /// </summary>
        [DataMember]
        public long TicksPerDay { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementVariationViewData ElementVariation { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogRealizedByActivityViewData> ActivityRealizeReqRships { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// Contained and ContainedIn are the two directions of containment, just as DependsOn and
        /// Depending below are for dependencies.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogContainedViewData> Contained { get; set; }

        [DataMember]
        public string OtherAcceptanceCriteria { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogContainedInViewData> ContainedIn { get; set; }

        [DataMember]
        public string RemarksToAcceptance { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementAttachRshipViewData> ChildRequirementAttachRships { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// IsFixed and SetWritable are separate flags, and each defaults to false when it is
        /// absent.
        /// </summary>
        [DataMember]
        public bool IsFixed { get; set; }

        [DataMember]
        public long AccumulatedPlannedWorkload { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogDependsOnViewData> DependsOn { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDialogDependingViewData> Depending { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssociatedProjectUserViewData> AssociatedProjectUsers { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DerivedByMailViewData> ChildMailDerivedReqRshps { get; set; }

        /// <summary>
        /// DerivedFromTestId and ParentIdForCreateReference are ids.
        /// IsCreateFromUseCaseDerivedRequirementDialog below is a flag; all three are plain
        /// serialized values.
        /// </summary>
        [DataMember]
        public EntityId DerivedFromTestId { get; set; }

        [DataMember]
        public EntityId ParentIdForCreateReference { get; set; }

        [DataMember]
        public bool IsCreateFromUseCaseDerivedRequirementDialog { get; set; }

        [DataMember]
        public bool SetWritable { get; set; }

        [DataMember]
        [ViewDataChildView]
        public RequirementDialogReqDescriptiveLinksViewData RequirementDialogReqDescriptiveLinksView { get; set; }

        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
}
