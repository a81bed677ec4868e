namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;
    using global::System.Collections.Generic;

    ///<summary>
    ///  A PackageImportLinkDialogData is the DialogData for a PackageImportLink
    ///  using PackageImportDialogData as related element.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageImportLinkDialogData : ViewData
    {
        /// <summary>
        /// The link dialog edits the import element through this child view. It is null when no
        /// import is attached.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PackageImportDialogData SemanticElement { get; set; }
    }
}
