/*
 * Holds the single working-folder download option for a file product. The directory variant adds
 * recursion and empty-directory flags.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductDownloadSettingsViewData : ViewData
    {
        [DataMember]
        public bool UseWorkingFolders { get; set; }
    }
}
