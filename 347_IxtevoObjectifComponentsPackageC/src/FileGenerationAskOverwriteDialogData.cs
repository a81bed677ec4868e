/*
 * Carries one overwrite question for a generated file: the file path, the merge text and three
 * answer flags.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  DialogData asking whether a generated file may be overwritten.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class FileGenerationAskOverwriteDialogData : ViewData
    {
        [DataMember]
        public String FilePath { get; set; }

        [DataMember]
        public String MergeContent { get; set; }

        /// <summary>
        /// The three flags are separate bools that all default to false, and this class does not
        /// make them exclusive, so any combination can arrive.
        /// </summary>
        [DataMember]
        public bool OverwriteAlways { get; set; }

        [DataMember]
        public bool OverwriteNever { get; set; }

        [DataMember]
        public bool MergeOK { get; set; }
    }
}
