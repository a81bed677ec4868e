/*
 * Carries the state of a dialog that chooses a target, a stereotype and possibly a reference
 * target: the setting elements, stereotypes and reference targets on offer with the chosen ids,
 * variations, and a localization key for each label. Several options come as a pair: a flag named
 * Is...Selectable and a matching choice flag. This holds for stereotype, reference target,
 * ignoring requirement doubles and opening the dialog.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectTargetAndStereoTypeDialogData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectTargetDialogSettingElementViewData> SettingElementViews { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StereoTypeViewData> StereoTypeViews { get; set; }

        /// <summary>
        /// The selected ids are not checked against the offered collections.
        /// </summary>
        [DataMember] public EntityId SelectedTargetId { get; set; }

        [DataMember] public string SettingName { get; set; }

        [DataMember] public EntityId SelectedStereoTypeId { get; set; }

        [DataMember] public string StereoTypeLabelLocalizationKey { get; set; }

        /// <summary>
        /// Nothing here keeps a choice flag consistent with its Selectable flag, and both default
        /// to false.
        /// </summary>
        [DataMember] public bool IsStereoTypeSelectable { get; set; }

        [DataMember] public bool IsReferenceTargetSelectable { get; set; }

        [DataMember] public EntityId SelectedReferenceTargetId { get; set; }

        [DataMember] public string TargetLabelLocalizationKey { get; set; }

        [DataMember] public string ReferenceTargetLabelLocalizationKey { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectTargetDialogReferenceTargetViewData> ReferenceTargetViews { get; set; }

        [DataMember] public bool IsSelectStereoType { get; set; }

        [DataMember] public bool IsSelectReferenceTarget { get; set; }

        /// <summary>
        /// Has no matching choice flag in this type, as with IsFilterByVariationsSelectable.
        /// </summary>
        [DataMember] public bool IsMultiProjectTargetSelectable { get; set; }

        [DataMember] public string ContextStereoTypeName { get; set; }

        [DataMember] public bool IsFilterByVariationsSelectable { get; set; }
        [DataMember] public bool IsIgnoreRequirementDoublesSelectable { get; set; }
        [DataMember] public bool IsIgnoreRequirementDoubles { get; set; }

        /// <summary>
        /// This and the other label members hold localization keys, not display text.
        /// </summary>
        [DataMember] public string IgnoreRequirementDoublesLabelLocalizationKey { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectTargetDialogVariationViewData> Variations { get; set; }

        [DataMember] public bool IsOpenDialogSelectable { get; set; }

        /// <summary>
        /// Named in the positive sense, unlike IsNotOpenDialog in
        /// SelectTargetAndStereoTypeSettingViewData; note the opposite sense when moving values
        /// between them.
        /// </summary>
        [DataMember] public bool IsOpenDialog { get; set; }

        [DataMember] public string OpenDialogLocalizationKey { get; set; }
    }
}
