namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageMergeLinkDialogData is the DialogData for a PackageMergeLink
    ///  using PackageMergeDialogData as related element.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageMergeLinkDialogData : ViewData
    {
        /// <summary>
        /// The link dialog edits the merge element through this child view. It is null when no
        /// merge is attached.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PackageMergeDialogData SemanticElement { get; set; }
    }
}
