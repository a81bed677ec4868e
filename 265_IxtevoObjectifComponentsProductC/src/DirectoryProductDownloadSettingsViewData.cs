/*
 * Holds four download options for a directory product: working folders, separate recursion flags
 * for download and for check-out, and empty directories. All four bools default to false.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductDownloadSettingsViewData : ViewData
    {
        [DataMember]
        public bool UseWorkingFolders { get; set; }

        [DataMember]
        public bool RecursiveDownload { get; set; }

        [DataMember]
        public bool RecursiveCheckOut { get; set; }

        [DataMember]
        public bool EmptyDirectories { get; set; }
    }
}
