/*
 * Holds two check-in options for a directory product, both false until set.
 * DirectoryProductCheckInSettingsViewData holds the same pair.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class CheckInDirectoryProductDialogData : ViewData
    {
        [DataMember]
        public bool ImportNewProducts { get; set; }

        [DataMember]
        public bool IncludeEmptyDirectories { get; set; }
    }
}
