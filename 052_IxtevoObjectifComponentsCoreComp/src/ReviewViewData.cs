/*
 * Summarises an element under review: its name, its stereotype name, id and hierarchy, its current
 * state as a child view, and a flag for whether the current user is a reviewer. The extension
 * attributes register this type against twenty view data types from other components.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    // Each ViewDataExtension names a target type by its full name as a string, paired with the
    // member name AdditionalChildren. MailDescriptionViewData uses that same property name for its
    // extension collection. The targets are plain strings, so a renamed or moved target type is
    // not flagged at build time. Any change to those types' names or namespaces must be mirrored
    // here by hand. To register against one more type, add another attribute of the same form.
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas.DocumentViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactTreeViewItemData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.SystemRequirementViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.SystemProcessStateMachineViewData",
        "AdditionalChildren")]

    public class ReviewViewData : ViewData
    {
        #region Properties

        // Element
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        // The stereotype is sent as three separate members: its name, this id, and the hierarchy
        // held as one string.
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        // The current state travels as a nested child view rather than as flat fields like in the
        // other review types.
        [DataMember, ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        // This defaults to false when the member is missing from the serialized data, because data
        // members are optional unless marked as required.
        [DataMember]
        public bool CurrentUserIsReviewer { get; set; }
        
        #endregion Properties     
    }
}
