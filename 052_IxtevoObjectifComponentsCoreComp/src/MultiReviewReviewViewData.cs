namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    ///     Represents a review.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactTreeViewItemData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.SystemRequirementViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas.DocumentViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas.ElementGroupViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.DirectoryProductViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.SystemProcessStateMachineViewData", "AdditionalChildren")]
    public class MultiReviewReviewViewData : ViewData
    {

        /// <summary>
        ///    Gets or sets the Name of this element
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///    Gets or sets the Name of the Stereotype of this element
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        ///    Gets or sets the id of the StereoType of this element
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        ///    Gets or sets the stateViewData
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        ///    Gets or sets the StereotypeHierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// gets or sets whether the current user is a reviewer
        /// </summary>
        [DataMember]
        public bool CurrentUserIsReviewer { get; set; }
    }
}
