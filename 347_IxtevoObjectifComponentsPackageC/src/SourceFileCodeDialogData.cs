/*
 * Carries a source file's name, its code body and its custom attributes as three plain strings for
 * a code dialog.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  DialogData for the code of a SourceFile.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class SourceFileCodeDialogData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// The full code text travels as a single string, so a large file is sent whole.
        /// </summary>
        [DataMember]
        public String Body { get; set; }

        [DataMember]
        public String CustomAttributes { get; set; }
    }
}
