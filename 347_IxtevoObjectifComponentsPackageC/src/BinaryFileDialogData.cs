namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A BinaryFileDialogData is a ViewData representation for a BinaryFile.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class BinaryFileDialogData : ViewData
    {
        /// <summary>
        /// Name is sent separately from Element, so a create dialog can carry the new name while
        /// Element still holds the parent.
        /// </summary>
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// In case of a create operation this represents the parent element and not the element itself.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        /// <summary>
        /// ParentPath is plain text and is not checked against Element here.
        /// </summary>
        [DataMember]
        public String ParentPath { get; set; }

        /// <summary>
        /// Tab layout is carried as an opaque string and is not parsed in this class.
        /// </summary>
        [DataMember]
        public String TabPositionSettings { get; set; }
    }
}
