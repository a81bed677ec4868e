namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageImportDialogData is the DialogData for a PackageImport element.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageImportDialogData : ViewData
    {
        /// <summary>
        /// Note and Name are free text with no length or null checks here.
        /// </summary>
        [DataMember]
        public String Note { get; set; }

        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// In case of a create operation this represents the parent element and not the element itself.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

        /// <summary>
        /// Tab layout is carried as an opaque string and is not parsed in this class.
        /// </summary>
        [DataMember]
        public String TabPositionSettings { get; set; }
    }
}
