/*
 * Holds the same two check-in flags as CheckInDirectoryProductDialogData under its own contract
 * name, so moving values between the two types means copying each member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductCheckInSettingsViewData : ViewData
    {
        [DataMember]
        public bool ImportNewProducts { get; set; }

        [DataMember]
        public bool IncludeEmptyDirectories { get; set; }
    }
}
